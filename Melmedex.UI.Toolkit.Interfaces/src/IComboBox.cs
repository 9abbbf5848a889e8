/*
 * Drop-down list of string items. Items are appended with AddItem, placed at an index with
 * InsertItem, removed with DeleteItemAt or Clear, and counted by Count. Editable text is switched
 * by TextEditable, and events go to an IComboBoxCallback.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IComboBox : IControl, System.IDisposable, ITag
    {
        int SelectedIndex
        {
            get;
            set;
        }

        string SelectedText
        {
            get;
        }

        bool TextEditable
        {
            get;
            set;
        }

        string Text
        {
            get;
            set;
        }

        void AddItem(string item);

        void InsertItem(int index, string item);

        void DeleteItemAt(int index);

        void SetCallbackObject(IComboBoxCallback obj);

        int Count
        {
            get;
        }

        void Clear();
    }
}
