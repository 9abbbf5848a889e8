/*
 * Builds a grid drop-down cell that can also run actions named in the option spec. Each action
 * type is created once, when the cell is constructed. Types that implement ISelectedOptionAction
 * run after every cell edit. The other types become clickable entries shown below the normal
 * drop-down control: underlined text links, image labels with text, or a strip of image buttons,
 * depending on ActionStyle and on whether an icon was found. The panel holding these entries is
 * built when the drop-down opens and dropped with its handlers when it closes, and a click passes
 * the action object to the IActionWidget held in the cell's Tag.
 */
using System.Collections.Generic;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Base;
using Melmedex.UI.Views;
using Melmedex.Utilities;
using Palette = Melmedex.Utilities.Palette;
using Image = Melmedex.UI.Toolkit.Image;
using Label = Melmedex.UI.Toolkit.Label;
using TableLayoutPanel = Melmedex.UI.Toolkit.TableLayoutPanel;

namespace Melmedex.UI.Widgets
{
  internal class GridViewDropDownWithActionCell : GridViewDropDownCell
  {
    /// <summary>
    /// Drop-down actions with their labels, index-aligned with _actionImages, where a null entry
    /// means no icon was found.
    /// </summary>
    private readonly List<Pair<string, object>> _actions = new List<Pair<string, object>>();
    private readonly List<Image> _actionImages = new List<Image>();
    private readonly List<Control> _actionControls = new List<Control>();
    private readonly List<Pair<string, Label>> _actionLabels = new List<Pair<string, Label>>();
    private readonly List<Button> _actionButtons = new List<Button>();
    private readonly List<ISelectedOptionAction> _optionActions = new List<ISelectedOptionAction>();
    /// <summary>
    /// Static, so setting ActionStyle on any cell changes the style for every cell of this type.
    /// </summary>
    private static DropDownActionStyle _actionStyle = DropDownActionStyle.ActionImageAndName;
    /// <summary>
    /// Size of the image column and of each button slot; starts at 20 and only grows as
    /// InitializeActionImage measures images.
    /// </summary>
    private int _imageHolderLength = 20;
    /// <summary>
    /// Drop-down control supplied by the base class, kept here so it can be wrapped in the action
    /// panel.
    /// </summary>
    private Control _baseControl;

    public DropDownActionStyle ActionStyle
    {
      get { return _actionStyle; }
      set { _actionStyle = value; }
    }

    private TableLayoutPanel _dropDownPanel;

    public GridViewDropDownWithActionCell(IOptionSpecProperties optionSpec)
      : this(optionSpec, null)
    {
    }
    public GridViewDropDownWithActionCell(IOptionSpecProperties optionSpec, string text)
      : base(text)
    {
      InitializeActionList(optionSpec);
    }
    public GridViewDropDownWithActionCell(EditInfo editInfo)
      : this(editInfo, null)
    {
    }
    public GridViewDropDownWithActionCell(EditInfo editInfo, string text)
      : base(text)
    {
      if (editInfo == null)
        return;

      // If EditArgs is missing or is not PropertyEditActionArgs, the cell gets no actions.
      InitializeActionList(editInfo.EditArgs as PropertyEditActionArgs);
    }

    /// <summary>
    /// Counts only drop-down entries; actions implementing ISelectedOptionAction are not included.
    /// </summary>
    public bool HasActions()
    {
      return _actions.Count > 0;
    }

    private void InitializeActionList(PropertyEditActionArgs executeArgs)
    {
      if (executeArgs == null)
        return;
      InitializeActionList(executeArgs.Spec as IOptionSpecProperties);
    }

    private void InitializeActionList(IOptionSpecProperties optionSpec)
    {
      // Actions holds type names that are resolved by name and created through their parameterless
      // constructors; ActionLabels and ActionIcons are read at the same index.
      var types = optionSpec?.Actions;
      if (types == null || types.Length == 0)
        return;
      var labels = optionSpec.ActionLabels;
      // Fewer labels than types disables every action, while a short icon array only drops the
      // icons.
      if (labels == null || labels.Length < types.Length)
        return;
      var icons = optionSpec.ActionIcons;
      if (icons != null && icons.Length < types.Length)
        icons = null;
      for (int i = 0; i < types.Length; i++)
      {
        // GetType is called with throwOnError true, so an unknown type name throws out of the
        // constructor instead of being skipped.
        object instance = System.Activator.CreateInstance(System.Type.GetType(types[i], true));
        if (instance == null)
          continue;
        var action = instance as ISelectedOptionAction;
        if (action == null)
        {
          Image image = null;
          if (icons != null && !string.IsNullOrEmpty(icons[i]))
          {
            try
            {
              // If the image library cannot supply the icon, the action is treated as having none
              // and falls back to a text link.
              image = UIManager.Instance.ImageLibrary[icons[i]];
            }
            catch
            {
              image = null;
            }
          }
          _actionImages.Add(image);
          _actions.Add(new Pair<string, object>(labels[i], instance));
        }
        else
        {
          // These run on every ProcessAfterCellEdit and get no drop-down entry.
          _optionActions.Add(action);
        }
      }
    }

    private GridViewDropDownWithActionCell()
    {
    }

    /// <summary>
    /// Not passed to the base; OnBeforeDropDownShown decides whether this control is shown alone or
    /// inside the action panel.
    /// </summary>
    protected override void SetDropDownControl(Control control)
    {
      _baseControl= control;
    }

    protected override void ProcessAfterCellEdit(GridViewCellEditEventArgs args)
    {
      // Option actions see the edit arguments before the base class processes the edit, in spec
      // order.
      foreach (ISelectedOptionAction action in _optionActions)
        action.Execute(args);
      base.ProcessAfterCellEdit(args);
    }

    protected override void OnBeforeDropDownShown()
    {
      base.OnBeforeDropDownShown();
      if (!HasActions())
      {
        DropDownControl = _baseControl;
        return;
      }

      // The panel is reused while it exists and rebuilt after OnBeforeDropDownHidden clears it.
      if (_dropDownPanel != null)
        return;

      // Row 0 is ratio-sized and holds the base control, taking the space left over by the
      // fixed-height action rows added below it.
      _dropDownPanel = new TableLayoutPanel { BorderStyle = BorderStyle.GrooveIn };
      _dropDownPanel.Columns.Add(TableLayoutSizeType.Ratio, 100);
      _dropDownPanel.Rows.Add(TableLayoutSizeType.Ratio, 100);

      if (_baseControl!=null)
      {
        _dropDownPanel.Controls.Add(_baseControl, 0, 0);
      }

      AddActionPanels();

      DropDownControl = _dropDownPanel;
    }

    protected override void OnBeforeDropDownHidden(bool userCancelled)
    {
      // Detaching handlers and clearing the lists stops the next build from doubling entries or
      // keeping handlers on discarded controls.
      UnhookMouseDown();
      UnhookButtonClicks();
      
      _dropDownPanel = null;
      _baseControl = null;
      base.OnBeforeDropDownHidden(userCancelled);
    }

    /// <summary>
    /// Rows are filled in three passes: text links in spec order, then image-label entries, then
    /// one strip holding every image button. Mixed kinds can therefore appear out of spec order,
    /// and rows are pre-incremented because row 0 holds the base control.
    /// </summary>
    private void AddActionPanels()
    {
      int row = 0;
      for (int i = 0; i < _actions.Count; i++)
      {
        // Name-only style or a missing icon gives a text link at once; otherwise the image becomes
        // a button or an image label that a later pass lays out.
        if (ActionStyle == DropDownActionStyle.ActionNameOnly || _actionImages[i] == null)
        {
          AddActionPanel(_actions[i], ++row);
        }
        else
        {
          InitializeActionImage(_actions[i], _actionImages[i]);
        }
      }
      foreach (var actionLabel in _actionLabels)
      {
        AddActionPanel(actionLabel, ++row);
      }
      if (_actionButtons.Count>0)
      {
        AddActionButtonsPanel(++row);
      }
    }

    private void AddActionButtonsPanel(int row)
    {
      // Ratio rows above and below the fixed row center the buttons vertically.
      var panel = new TableLayoutPanel();
      panel.Rows.Add(TableLayoutSizeType.Ratio, 50);
      panel.Rows.Add(TableLayoutSizeType.Length, _imageHolderLength);
      panel.Rows.Add(TableLayoutSizeType.Ratio, 50);
      int column = 1;
      foreach (Button button in _actionButtons)
      {
        // Each button gets a 1-pixel spacer column and then a slot, so buttons land in columns 1,
        // 3, 5 and so on; the last ratio column takes the rest of the width.
        panel.Columns.Add(TableLayoutSizeType.Length, 1);
        panel.Columns.Add(TableLayoutSizeType.Length, _imageHolderLength);
        panel.Controls.Add(button, 1, column);
        column += 2;
      }
      panel.Columns.Add(TableLayoutSizeType.Ratio, 100);

      _dropDownPanel.Rows.Add(TableLayoutSizeType.Length, _imageHolderLength + 4);
      _dropDownPanel.Controls.Add(panel, row, 0);
    }

    private void InitializeActionImage(Pair<string, object> action, Image image)
    {
      // The slot is the larger of 12 and the image's width and height, plus 12 for a button or 6
      // for a label. A 16x16 image gives 28 for a button and 22 for a label, and
      // _imageHolderLength keeps the largest value, so one big icon widens every slot.
      int imageHolderLength = 12;
      var size = image.Size;
      if (imageHolderLength < size.Width)
        imageHolderLength = size.Width;
      if (imageHolderLength < size.Height)
        imageHolderLength = size.Height;
      if (ActionStyle == DropDownActionStyle.ActionImageOnly)
      {
        CreateActionButton(action, image);
        imageHolderLength += 12;
      }
      else
      {
        CreateImageLabel(action, image);
        imageHolderLength += 6;
      }
      if (_imageHolderLength < imageHolderLength)
        _imageHolderLength = imageHolderLength;
    }

    private void CreateActionButton(Pair<string, object> action, Image image)
    {
      var button = new Melmedex.UI.Toolkit.Button(image)
      {
        Tag = action.Second,
        ToolTipText = action.First
      };
      // Only recorded here; AddActionButtonsPanel places it later.
      HookupButtonClick(button);
    }

    private void actionButton_Click(object sender, EventArgs args)
    {
      UnhookAndExecute((sender as Button)?.Tag);
    }

    private void HookupButtonClick(Button button)
    {
      button.Click += actionButton_Click;
      _actionButtons.Add(button);
    }

    private void UnhookButtonClicks()
    {
      foreach (var button in _actionButtons)
      {
        button.Click -= actionButton_Click;
      }

      _actionButtons.Clear();
    }

    private void AddActionPanel(Pair<string, object> action, int row)
    {
      var control = new Label(action.First)
      {
        Alignment = Alignment.Center,
        Tag = action.Second,
        Cursor = Cursors.PointingHand
      };
      var font = control.Font;
      control.Font = new Melmedex.UI.Toolkit.Drawing.Font(font.FamilyName, font.PointSize,
                                                       Melmedex.UI.Toolkit.Drawing.FontStyle.Underline);
      control.ForeColor = new Color(Palette.Blue.ToUInt());
      HookupMouseDown(control);

      var textSize = Melmedex.UI.Toolkit.Drawing.Graphics.MeasureStringWithNonspecificGraphics(control.Text, control.Font);
      // Padding is added to the measured text: text of 60 by 13 gives an 84-wide column, a 17-high
      // row and a 21-high row in the drop-down panel.
      var width = (int)textSize.Width + 24;
      var height = (int)textSize.Height + 4;
      var panel = new TableLayoutPanel();
      panel.Columns.Add(TableLayoutSizeType.Length, width);
      panel.Columns.Add(TableLayoutSizeType.Ratio, 100);
      panel.Rows.Add(TableLayoutSizeType.Ratio, 50);
      panel.Rows.Add(TableLayoutSizeType.Length, height);
      panel.Rows.Add(TableLayoutSizeType.Ratio, 50);
      panel.Controls.Add(control, 1, 0);
      _dropDownPanel.Rows.Add(TableLayoutSizeType.Length, height + 4);
      _dropDownPanel.Controls.Add(panel, row, 0);
    }

    private void AddActionPanel(Pair<string, Label> actionLabel, int row)
    {
      // Copies the image label's Tag, so pressing either the image or its text runs the same
      // action.
      var control = new Label(actionLabel.First)
      {
        Alignment = Alignment.Center,
        Tag = actionLabel.Second.Tag,
        ForeColor = Palette.Blue,
        Cursor = Cursors.PointingHand
      };
      control.Font = new Melmedex.UI.Toolkit.Drawing.Font(control.Font, Melmedex.UI.Toolkit.Drawing.FontStyle.Underline);
      HookupMouseDown(control);

      var textSize = Melmedex.UI.Toolkit.Drawing.Graphics.MeasureStringWithNonspecificGraphics(control.Text, control.Font);
      var width = (int)textSize.Width + 24;
      var height = (int)textSize.Height + 4;
      var panel = new TableLayoutPanel();
      panel.Columns.Add(TableLayoutSizeType.Length, _imageHolderLength);
      panel.Columns.Add(TableLayoutSizeType.Length, width);
      panel.Columns.Add(TableLayoutSizeType.Ratio, 100);
      panel.Rows.Add(TableLayoutSizeType.Ratio, 50);
      panel.Rows.Add(TableLayoutSizeType.Length, _imageHolderLength);
      panel.Rows.Add(TableLayoutSizeType.Ratio, 50);
      // The image label sits at the middle row of the first, slot-wide column; the text link goes
      // in the second column.
      panel.Controls.Add(actionLabel.Second, 1, 0);
      panel.Controls.Add(control, 0, 1, 3, 1);
      // Row height is the larger of the text height and the slot, plus 2.
      if (height < _imageHolderLength)
        height = _imageHolderLength;
      _dropDownPanel.Rows.Add(TableLayoutSizeType.Length, height + 2);
      _dropDownPanel.Controls.Add(panel, row, 0);
    }

    private void CreateImageLabel(Pair<string, object> action, Image image)
    {
      // Holds only the image; its text is kept in _actionLabels and becomes a separate link in the
      // second AddActionPanel.
      var control = new Label
      {
        Alignment = Alignment.Center,
        Tag = action.Second,
        Image = image,
        Cursor = Cursors.PointingHand
      };
      _actionLabels.Add(new Pair<string, Label>(action.First, control));
      HookupMouseDown(control);
    }

    private void HookupMouseDown(Control control)
    {
      control.MouseDown += mouseDown;
      _actionControls.Add(control);
    }

    private void UnhookMouseDown()
    {
      foreach (var control in _actionControls)
      {
        control.MouseDown -= mouseDown;
      }
      _actionControls.Clear();
      _actionLabels.Clear();
    }

    /// <summary>
    /// Fires for both text links and image labels, since both are Labels.
    /// </summary>
    private void mouseDown(object sender, MouseEventArgs args)
    {
      UnhookAndExecute((sender as Label)?.Tag);
    }

    private void UnhookAndExecute(object action)
    {
      // The drop-down closes, reported as user-cancelled, before the action runs.
      HideDropDown(true);
      Execute(action);
    }

    /// <summary>
    /// Does nothing unless the cell's Tag is an IActionWidget whose ExecuteArgs are
    /// PropertyEditActionArgs; the action object is stored under "PropertyActionKey" for the
    /// invoked operation.
    /// </summary>
    private void Execute(object action)
    {
      if (action == null)
        return;
      var widget = Tag as IActionWidget;
      if (widget == null)
        return;
      var args = widget.ExecuteArgs as PropertyEditActionArgs;
      if (args == null)
        return;
      args["PropertyActionKey"] = action;
      widget.InvokeOperation();
    }
  }
}
