/*
 * Lets the user pick strings from a list built from the names of BaseData objects and the full
 * names of ResultCase objects; objects of any other type are left out. Entries of selectionList
 * that appear in the list start out selected. OK overwrites the caller's selectionList in place
 * with the chosen strings, while Cancel leaves it untouched.
 */
namespace IXRARIX.VisualFoundation.Dialogs
{
    using IXRARIX.Data;
    using IXRARIX.VisualFoundation.Data.Results;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Interaction logic for MultipleSelectionListDialog.xaml
    /// </summary>
    public partial class MultipleSelectionListDialog : Window
    {
        private readonly List<string> mSelectedObjects;

        public MultipleSelectionListDialog(Window parent, IReadOnlyList<object> fullList, List<string> selectionList, string listName)
        {
            InitializeComponent();

            Owner = parent;
            // The caller's list is kept by reference rather than copied, so the caller reads the
            // result from its own list after the dialog closes.
            mSelectedObjects = selectionList;

            foreach (var obj in fullList)
            {
                if (obj is BaseData baseData)
                {
                    mList.Items.Add(baseData.Name);
                }
                else if (obj is ResultCase resultCase)
                {
                    mList.Items.Add(resultCase.FullName);
                }
            }

            foreach (var str in selectionList)
            {
                if (mList.Items.Contains(str))
                {
                    mList.SelectedItems.Add(str);
                }
            }

            mNameText.Content = listName;
            Title = @"Select from the list";

        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            // The list is cleared first, so entries the user deselected are dropped, and an empty
            // selection leaves the list empty.
            mSelectedObjects.Clear();
            foreach (var str in mList.SelectedItems)
            {
                mSelectedObjects.Add((string)str);
            }

            Close();
        }

    }
}
