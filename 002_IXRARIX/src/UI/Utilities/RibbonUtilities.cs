using System.Linq;
using System.Windows.Controls.Ribbon;

namespace IXRARIX.UI.Utilities
{
    public static class RibbonUtilities
    {
        /// <summary>
        /// Lets every group of the ribbon shrink as the window narrows: large buttons first, then
        /// small ones, then the group collapsed to one button.
        /// </summary>
        public static void SetupRibbonGroups(Ribbon ribbon)
        {
            foreach (var group in ribbon.Items.OfType<RibbonTab>().SelectMany(t => t.Items.OfType<RibbonGroup>()))
            {
                int count = group.Items.Count;
                var sizes = new RibbonGroupSizeDefinitionBaseCollection
                {
                    Sizes(count, RibbonImageSize.Large),
                    Sizes(count, RibbonImageSize.Small),
                    new RibbonGroupSizeDefinition { IsCollapsed = true },
                };
                group.GroupSizeDefinitions = sizes;
            }
        }

        private static RibbonGroupSizeDefinition Sizes(int count, RibbonImageSize size)
        {
            var definition = new RibbonGroupSizeDefinition();
            for (int i = 0; i < count; i++)
                definition.ControlSizeDefinitions.Add(new RibbonControlSizeDefinition { ImageSize = size, IsLabelVisible = true });
            return definition;
        }
    }
}
