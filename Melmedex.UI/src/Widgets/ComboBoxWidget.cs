/*
 * Binds a combo box to an option spec whose labels fill the list. A blank item can be inserted at
 * index 0 to show a null value, and _hasNullSelection records that it is present. Every path that
 * selects a real option removes the blank item first, so item indexes line up with the spec's
 * labels again. Values pass as a one-element string array holding the option, and ToLabel and
 * ToOption convert between options and displayed labels.
 */
using System;

using Melmedex.UI.Toolkit;
using EventArgs = Melmedex.UI.Toolkit.EventArgs;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    internal class ComboBoxWidget : OptionsWidget<ComboBox>
    {
        /// <summary>
        /// Members used for the blank item that shows a null selection
        /// </summary>
        private bool _hasNullSelection;
        private const string _nullSelection = "";
        /// <summary>
        /// A reused buffer: GetValue returns this same array each time and overwrites its one
        /// element.
        /// </summary>
        private string[] _selectedText = new string[1];

        public ComboBoxWidget(IOptionSpecProperties spec, ComboBox uiObject)
            : base(spec, uiObject)
        {
            uiObject.IsTextEditable = spec.AllowArbitraryInput;

            foreach (string opt in spec.OptionLabels)
            {
                uiObject.AddItem(opt);
            }
            // Selects the first label when any exist, so the box starts on it rather than on no
            // selection.
            if (uiObject.Count > 0)
            {
                uiObject.SelectedIndex = 0;
            }

            // Both selection changes and finished text edits go through InvokeBaseEventDelegates,
            // which drops the blank item before notifying.
            uiObject.SelectionChanged += new ComboBoxSelectionChangedEventDelegate(InvokeBaseEventDelegates);
            uiObject.EditTextFinalized += new TextBoxTextFinalizedEventDelegate(InvokeBaseEventDelegates);
        }

        protected internal override void OnDataSpecChange(DataSpec oldSpec)
        {
            if (Spec is IOptionSpecProperties)
            {
                // Assumes oldSpec is also an option spec; its label count tells how many items to
                // delete.
                string[] oldLabels = ((IOptionSpecProperties)oldSpec).OptionLabels;
                int oldLabelCount = oldLabels.Length;
                int oldSelIndex = UIObject.SelectedIndex;
                // The blank item is removed first and the saved index is shifted down; for
                // example, index 3 with the blank item present becomes label index 2.
                if (_hasNullSelection)
                {
                    _hasNullSelection = false;
                    UIObject.DeleteItemAt(0);
                    --oldSelIndex;
                }
                string prevSelOption = null;
                // An out-of-range index, such as -1 for no selection, leaves prevSelOption null.
                if (oldSelIndex >= 0 && oldSelIndex < oldLabelCount)
                {
                    prevSelOption = oldLabels[oldSelIndex];
                }

                for (int i = 0; i < oldLabelCount; ++i)
                {
                    UIObject.DeleteItemAt(0);
                }

                IOptionSpecProperties specProp = (IOptionSpecProperties)Spec;
                foreach (string opt in specProp.OptionLabels)
                {
                    UIObject.AddItem(opt);
                }
                UIObject.IsTextEditable = specProp.AllowArbitraryInput;
                
                // Only non-editable boxes reselect: the previous label if it still exists,
                // otherwise the first item.
                if (!UIObject.IsTextEditable)
                {
                    int newSelIndex = 0;
                    if (!String.IsNullOrEmpty(prevSelOption))
                    {
                        newSelIndex = Array.IndexOf(specProp.OptionLabels, prevSelOption);
                        if (newSelIndex < 0)
                        {
                            newSelIndex = 0;
                        }
                    }

                    UIObject.SelectedIndex = newSelIndex;
                }
            }
        }

        internal override void SetValue(String displayOption)
        {
            if (displayOption != null)
            {
                int i = 0;
                string select = ToLabel(displayOption);
                foreach (string opt in (Spec as IOptionSpecProperties).OptionLabels)
                {
                    if (opt == select)
                    {
                        if (_hasNullSelection)
                        {
                            _hasNullSelection = false;
                            _uiObject.DeleteItemAt(0);
                        }
                        _uiObject.SelectedIndex = i;
                        break;
                    }
                    ++i;
                }
                // i reaches the label count only when no label matched. Editable boxes then show
                // the raw text, and other boxes keep their selection.
                if (i >= (Spec as IOptionSpecProperties).OptionLabels.Length && this.UIObject.IsTextEditable)
                {
                    UIObject.Text = displayOption;
                }
            }
            else if (!_hasNullSelection)
            {
                _hasNullSelection = true;
                _uiObject.InsertItem(0, _nullSelection);
                _uiObject.SelectedIndex = 0;
            }
        }

        internal override void SetValue(Object value)
        {
            // Anything other than a string array, including null, is treated as null; arrays of
            // any other length are ignored.
            string[] strings = value as string[];
            if (strings == null)
            {
                SetValue((String)null);
            }
            else if (strings.Length == 1)
            {
                SetValue(strings[0]);
            }
        }

        internal override Object GetValue(Object oldValue)
        {
            // While the blank item shows, the value is null whatever oldValue holds.
            if (_hasNullSelection)
                return null;

            string selected = ToOption(_uiObject.SelectedText);

            string[] oldStrings = oldValue as string[];
            // Null also means the selection equals the single old option.
            if(oldStrings != null && oldStrings.Length == 1 && oldStrings[0] == selected)
                return null;

            _selectedText[0] = selected;
            return _selectedText;
        }

        private void InvokeBaseEventDelegates(object sender, EventArgs args)
        {
            if (_hasNullSelection)
            {
                // A selection past index 0 means a real option was picked, so the blank item is
                // removed.
                if (_uiObject.SelectedIndex > 0)
                {
                    _hasNullSelection = false;
                    _uiObject.DeleteItemAt(0);
                }
            }

            InvokeEventDelegates(sender, args);
        }
    }
}
