/*
 * Hosts a ColorSelector above a button row holding Apply and More/Less. The constructor builds
 * that layout, and any colour list given to the second constructor or the Colors setter passes
 * through SetColorList before it reaches the selector. Apply raises ApplyButtonClicked. More/Less
 * switches the client size between smallSize and largeSize, with isLarge recording which one is
 * current.
 */
using System;
using System.Collections.Generic;

using Melmedex.Utilities;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    public class ColorSelectorDialog : Dialog
{
    private ColorSelector          colorSelector;
     
    /// <summary>
    /// This is the starting client size, and moreBtn_Click switches between it and largeSize.
    /// </summary>
    private Size            smallSize = new Size(165, 240);
    private Size            largeSize = new Size(420, 240);
    private Button          moreBtn;    
    private Button          applyBtn;
     
    /// <summary>
    /// Only moreBtn_Click changes this flag.
    /// </summary>
    private bool            isLarge;

     
    private List<Melmedex.Utilities.Color>        _internalcolorList;
    private int                                _colorCount;
    /// <summary>
    /// This mirrors fixedColorMode, and SetColorList reads it to decide whether to pad short lists.
    /// </summary>
    private bool                               _fixed;
    
    public event EventDelegate ApplyButtonClicked;
    
         
    private string apply            = Application.TranslatedString("&Apply");
    private string more             = Application.TranslatedString("More>>");
    private string less             = Application.TranslatedString("<<Less");
        
     
    public ColorSelectorDialog(uint colorCount, bool fixedColorMode)
    {
        this.ClientSize         =  smallSize;
        this.Style              =  DialogStyle.Aux | DialogStyle.Close | DialogStyle.Resizable;
        
        // The count is kept as an int because it serves as the list capacity and the loop bound in
        // SetColorList.
        this._colorCount        =  (int)colorCount;
        
        if (fixedColorMode)
        {
            colorSelector       =  new ColorSelector(colorCount, true);
            _fixed              =  true;
        }
        else
        {
            colorSelector       =  new ColorSelector(colorCount, false);

            _fixed              =  false;
        }
        
        
        // The outer layout has one full-width column and two rows weighted 80 and 12, with the
        // selector on top and the button strip below.
        TableLayoutPanelObsolete container       =  new TableLayoutPanelObsolete();
        
        container.AddColumn(SizeType.Relative, 100);        
        container.AddRow(SizeType.Relative, 80);
        container.AddRow(SizeType.Relative, 12);

        
        container.SetCell(colorSelector, 0, 0);
        container.SetCell(AddMoreBtnLayout(), 1, 0);                
        container.BorderStyle                       =  BorderStyle.LowRaisedMore;
        
        SetControl(container);
    }

    /// <summary>
    /// Chaining to the other constructor first means colorSelector and _fixed are set before
    /// SetColorList reads them.
    /// </summary>
    public ColorSelectorDialog(IList<Melmedex.Utilities.Color> defaults, uint colorCount, bool fixedColorMode)
    :this(colorCount, fixedColorMode)
    {
        SetColorList(defaults);
    }
    
    public IList<Melmedex.Utilities.Color> Colors
    {
        get
        {
            return colorSelector.ColorList;
        }
        
        set
        {
            SetColorList(value);
        }
    }
    
    
    public ColorSelector ColorSelector
    {
        get
        {
            return colorSelector;
        }
    }
    
    /// <summary>
    /// Builds a new list of at most _colorCount entries. With a count of 4 and two defaults, fixed
    /// mode gives d0, d1, White, White and free mode gives d0, d1; with six defaults, both modes
    /// keep only the first four. A null list fails when Count is read, unless the count is 0.
    /// </summary>
    private void SetColorList(IList<Melmedex.Utilities.Color> defaults)
    {
        _internalcolorList  =  new List<Melmedex.Utilities.Color>();
        
        if (_fixed)
        {
            _internalcolorList.Capacity     =  _colorCount;
            
            for (int i=0; i<_colorCount; i++)
            {
                if (i<defaults.Count)
                {
                    _internalcolorList.Add(defaults[i]);
                }
                else
                {
                    _internalcolorList.Add(Melmedex.Utilities.Palette.White);
                }
            }
            
            colorSelector.ColorList =  _internalcolorList;        
        }
        else
        {
            _internalcolorList.Capacity     =  _colorCount;
                        
            for (int i=0; i<_colorCount; i++)
            {
                if (i<defaults.Count)
                {
                    _internalcolorList.Add(defaults[i]);
                }

            }
            
            colorSelector.ColorList =  _internalcolorList;
        }
    }

    private Control AddMoreBtnLayout()
    {
        // The strip starts at smallSize and has two automatic columns of 70 for the buttons, plus
        // a relative column.
        TableLayoutPanelObsolete tableLayout    =  new TableLayoutPanelObsolete() {Size = smallSize};
                
        
        tableLayout.AddRow(SizeType.Relative, 100);
        tableLayout.AddColumn(SizeType.Automatic, 70);
        tableLayout.AddColumn(SizeType.Automatic, 70);
        tableLayout.AddColumn(SizeType.Relative, 50);
        
        
        applyBtn            =  new Button(apply);
        this.AcceptButton   =  applyBtn;
        applyBtn.Click      +=  OnApplyButtonClick;

        tableLayout.SetCell(applyBtn, 0, 0);

                
        moreBtn             =  new Button();
        moreBtn.Text        =  more;
        moreBtn.Click       +=  moreBtn_Click;
        
        tableLayout.SetCell(moreBtn, 0, 1);


        // The empty label occupies the relative third column.
        Label filler        =  new Label();      
        tableLayout.SetCell(filler, 0, 2);
        
        return tableLayout;
    }
    

    protected virtual void OnApplyButtonClick(object sender, EventArgs args)
    {
        // With no subscribers the event is null, so the click does nothing.
        if (ApplyButtonClicked != null)
        {
            ApplyButtonClicked(this, new EventArgs());
        }
    }
    
    private void moreBtn_Click(object sender, EventArgs args)
    {
        // After each toggle, the button shows the label for the action the next click will take.
        if (!isLarge)
        {  
            ClientSize      =  largeSize;
            
            moreBtn.Text    =  less;
            
            isLarge         =  true;

        }
        else if (isLarge)
        {
            ClientSize      =  smallSize;

            moreBtn.Text    =  more;
            
            isLarge         =  false;
        }
        
    }
     
     
    public void ResizeToLarge()
    {
        // This sets Size rather than ClientSize, and it leaves isLarge and the button text
        // unchanged, so the next More/Less click still follows isLarge.
        Size    =  largeSize;
    }

    public void ResizeToSmall()
    {
        Size    =  smallSize;            
    }

}
}
