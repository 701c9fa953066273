using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Asks a question with several answers, one per option button; the first is preselected.
    /// </summary>
    public class MultipleChoice : Window
    {
        private readonly RadioButton[] mOptions;

        public MultipleChoice(Window owner, string title, string question, string[] options)
        {
            var body = new StackPanel { MaxWidth = 480 };
            body.Children.Add(new TextBlock { Text = question, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) });
            mOptions = options.Select(o => new RadioButton { Content = o, GroupName = "Choice", Margin = new Thickness(8, 2, 0, 2) }).ToArray();
            foreach (var option in mOptions)
                body.Children.Add(option);
            if (mOptions.Length > 0)
                mOptions[0].IsChecked = true;
            DialogLayout.Setup(this, owner, title, body, () => Choice >= 0);
        }

        /// <summary>
        /// The index of the chosen option.
        /// </summary>
        public int Choice => System.Array.FindIndex(mOptions, o => o.IsChecked == true);
    }
}
