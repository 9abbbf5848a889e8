/*
 * Lets the user pick a color with a color wheel, RGB and HSV sliders and spin boxes, an alpha
 * slider and spin box, and a hex text box, and edit a list of colors shown in the nested ColorBar
 * strip. Each input's handler builds a new RGB or HSV value and pushes it into the other inputs
 * through the Set helpers. It then writes the color into the selected list slot via SetColorBar
 * and invalidates, so OnPaint redraws the wheel according to changeType. The Set helpers raise
 * isInUpdate around their writes, so handlers fired by those writes return without recomputing. In
 * fixed mode the list keeps a constant length and the add button resets it; otherwise + and -
 * insert and remove entries, and + is disabled once the count reaches colorCount.
 */
using Melmedex.Math;
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Base.Interfaces;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// ColorSelector is interface object for choosing colors by RGB, HSV or hex values
    /// and keeping them in a color list.
    /// </summary>
    public class ColorSelector : UserControl
    {
		#region Member variables

		// Controls
		Label rgbLabel;
		Label hsvLabel;

		Label redLabel;
		Label greenLabel;
		Label blueLabel;

		Label hueLabel;
		Label satLabel;
		Label valueLabel;

        Label alphaLabel;
        Label hexLabel;

		TextBox hexText;

		NumericUpDown redUpDown;
		NumericUpDown greenUpDown;
		NumericUpDown blueUpDown;

		NumericUpDown hueUpDown;
		NumericUpDown satUpDown;
		NumericUpDown valueUpDown;

        NumericUpDown alphaUpDown;

		Slider redScroll;
		Slider greenScroll;
		Slider blueScroll;

		Slider hueScroll;
		Slider satScroll;
		Slider valueScroll;

		Slider alphaScroll;

		Button addBtn;
		Button remBtn;

        /// <summary>
        /// Strip that draws the color list; its SelectedIdx decides which list entry SetColorBar
        /// overwrites and which color is loaded into the inputs.
        /// </summary>
        private ColorBar _colorBar;
		// Color List
		private List<Color> _colorList;
		/// <summary>
		/// Separate copy of the list last assigned through ColorList; the fixed-mode Reset button
		/// restores from it, so edits to _colorList never change it.
		/// </summary>
		private List<Color> _initialColorList;
        private bool _fixedColorMode;
		/// <summary>
		/// In fixed mode this is the number of white entries prefilled in the constructor; in free
		/// mode the add button is disabled when the list length equals it.
		/// </summary>
		private int colorCount;

		// Enum to tell which part of control changed
        enum ChangeStyle{ MouseMove, RGB, HSV, None};

		#endregion

		public ColorSelector(uint p_colorCount, bool fixedColorMode)
		{
            this.Size = new Size(400, 200);

			this.colorWheel = new ColorWheel(60, new Point(60,60));

			this._colorList = new List<Color>();
			this._initialColorList = new List<Color>();

			colorCount = (int)p_colorCount;
            if (fixedColorMode)
			{
                this._colorList.Capacity = (int)p_colorCount;
                // Fixed mode prefills one white entry per requested color, e.g. p_colorCount 3
                // gives three white slots.
                for (int i = 0; i != p_colorCount; ++i)
                {
                    this._colorList.Add(Utilities.Palette.White);
                }
                _fixedColorMode = true;
            }
            else
            {
                _fixedColorMode = false;
            }
            
			this.Controls.Add(AddControlsLayout());
            this.Controls.Add(AddBtnLayout());
            this.Controls.Add(AddColorListLayout());
            // Loads the selected entry into every input. The bar selects index 0 when it receives
            // a non-empty list and stays at -1 for an empty one, which loads white.
            this._colorBar_SelectedIndexChanged(_colorBar.SelectedIdx);

            // Hook colorWheel event
            this.colorWheel.ColorChanged += new ColorWheel.ColorChangedEventHandler(colorWheel_ColorChanged);
        }

        /// <summary>
        /// The getter reads the wheel. The setter does nothing while isInUpdate is set; otherwise
        /// it stores RGB, copies its alpha into alphaValue and the wheel, recomputes HSV and
        /// refreshes every input. It does not call SetColorBar, so loading a color never writes
        /// back into the list.
        /// </summary>
        private Color CurrentWheelColor
        {
            get
            {
                return colorWheel.Color;
            }
            set
            {
                if (isInUpdate == false)
                {
                    // Marks an RGB change so the next OnPaint places the wheel markers from the
                    // RGB field.
                    changeType = ChangeStyle.RGB;
                    RGB = new ColorHandler.RGB(value.Red, value.Green, value.Blue, value.Alpha);
                    alphaValue = RGB.Alpha;
                    colorWheel.alpha = alphaValue;
                    HSV = ColorHandler.RGBtoHSV(RGB.Red, RGB.Green, RGB.Blue);
                    SetRGBScroll(RGB);
                    SetRGBUpDown(RGB);
                    SetHSVScroll(HSV);
                    SetHSVUpDown(HSV);
                    SetHexText(RGB);
                    SetAlphaScroll(RGB.Alpha);
                    SetAlphaUpDown(RGB.Alpha);
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The getter returns the live list that edits modify. The setter stores one copy as the
        /// working list and another as the reset snapshot, then reloads the selected color into the
        /// inputs.
        /// </summary>
        public IList<Color> ColorList
        {
            get
            {
                return _colorList;
            }
            set
            {
                List<Color> tempList = new List<Color>(value);
                this._colorList = tempList;
                this._initialColorList.Clear();
                for(int i = 0; i != tempList.Count; ++i)
                {
                    this._initialColorList.Add(tempList[i]);
                }
                this._colorBar.Colors = value;
                this._colorBar_SelectedIndexChanged(_colorBar.SelectedIdx);
                // remBtn is only created in free mode, so button states are touched only there;
                // addBtn is only disabled here, never re-enabled.
                if (!_fixedColorMode)
                {
                    if (_colorList.Count == 0)
                    {
                        remBtn.Enabled = false;
                    }
                    else
                    {
                        remBtn.Enabled = true;
                    }
                    if (_colorList.Count == colorCount)
                    {
                        addBtn.Enabled = false;
                    }
                }
            }
        }

        #region Public Properties
        /// <summary>
        /// Pass-through to the bar; out-of-range or unchanged values raise no SelectedIndexChanged,
        /// so the inputs are reloaded only on an accepted change.
        /// </summary>
        public int ColorBarSelectedIndex
        {
            get
            {
                return this._colorBar.SelectedIdx;
            }
            set
            {
                this._colorBar.SelectedIdx = value;
            }
        }
        #endregion

		#region Control Initialize

		/// <summary>
		/// Builds the right-hand grid: column 0 holds labels, column 1 sliders and column 2 spin
		/// boxes or the hex box. The rows are RGB header, R, G, B, Hex, HSV header, H, S, V and
		/// Alpha. SetCell takes the row first, then the column.
		/// </summary>
		private Control AddControlsLayout()
		{
            TableLayoutPanelObsolete layout = new TableLayoutPanelObsolete();
            layout.Location = new Point(150, 0);
            layout.Size = new Size(250, 200);

			layout.AddColumn(SizeType.Relative, 18);
			layout.AddColumn(SizeType.Relative, 60);
			layout.AddColumn(SizeType.Relative, 22);


			layout.AddRow(SizeType.Relative, 7);
			layout.AddRow(SizeType.Relative, 12);
			layout.AddRow(SizeType.Relative, 12);
			layout.AddRow(SizeType.Relative, 12);
			layout.AddRow(SizeType.Relative, 12);
			layout.AddRow(SizeType.Relative, 7);
			layout.AddRow(SizeType.Relative, 12);
			layout.AddRow(SizeType.Relative, 12);
			layout.AddRow(SizeType.Relative, 12);

			layout.AddRow(SizeType.Relative, 10);

			rgbLabel = new Label();
			rgbLabel.Text = "RGB:";
			rgbLabel.Alignment = Alignment.Left;
			layout.SetCell(rgbLabel, 0, 0);

			redLabel = new Label();
			redLabel.Text = "R:";
			redLabel.Alignment = Alignment.Left;
			layout.SetCell(redLabel, 1, 0);

			greenLabel = new Label();
			greenLabel.Text = "G:";
			greenLabel.Alignment = Alignment.Left;
			layout.SetCell(greenLabel, 2, 0);

			blueLabel = new Label();
			blueLabel.Text = "B:";
			blueLabel.Alignment = Alignment.Left;
			layout.SetCell(blueLabel, 3, 0);

            hexLabel = new Label();
            hexLabel.Text = "Hex:";
            hexLabel.Alignment = Alignment.Left;
            layout.SetCell(hexLabel, 4, 0);

			hsvLabel = new Label();
			hsvLabel.Text = "HSV:";
			hsvLabel.Alignment = Alignment.Left;
			layout.SetCell(hsvLabel, 5, 0);

			hueLabel = new Label();
			hueLabel.Text = "H:";
			hueLabel.Alignment = Alignment.Left;
			layout.SetCell(hueLabel, 6, 0);

			satLabel = new Label();
			satLabel.Text = "S:";
			satLabel.Alignment = Alignment.Left;
			layout.SetCell(satLabel, 7, 0);

			valueLabel = new Label();
			valueLabel.Text = "V:";
			valueLabel.Alignment = Alignment.Left;
			layout.SetCell(valueLabel, 8, 0);

			alphaLabel = new Label("Alpha:");
			alphaLabel.Alignment = Alignment.Left;
			layout.SetCell(alphaLabel, 9, 0);

			// Each slider shares its range with the spin box in the same row (RGB 0–255, hue
			// 0–360, saturation and value 0–100), so the same integer can be written into both.
			redScroll = new Slider();
			redScroll.Minimum = 0;
			redScroll.Maximum = 255;
			redScroll.TickInterval = 255;
			redScroll.Moved += new SliderMovedEventDelegate(RGB_SliderMoved);
			layout.SetCell(redScroll, 1, 1);

			greenScroll = new Slider();
			greenScroll.Minimum = 0;
			greenScroll.Maximum = 255;
			greenScroll.TickInterval = 255;
			greenScroll.Moved += new SliderMovedEventDelegate(RGB_SliderMoved);
			layout.SetCell(greenScroll, 2, 1);

			blueScroll = new Slider();
			blueScroll.Minimum = 0;
			blueScroll.Maximum = 255;
			blueScroll.TickInterval = 255;
			blueScroll.Moved += new SliderMovedEventDelegate(RGB_SliderMoved);
			layout.SetCell(blueScroll, 3, 1);

			hueScroll = new Slider();
			hueScroll.Minimum = 0;
			hueScroll.Maximum = 360;
			hueScroll.TickInterval = 360;
			hueScroll.Moved += new SliderMovedEventDelegate(HSV_SliderMoved);
			layout.SetCell(hueScroll, 6, 1);

			satScroll = new Slider();
			satScroll.Minimum = 0;
			satScroll.Maximum = 100;
			satScroll.TickInterval = 100;
			satScroll.Moved += new SliderMovedEventDelegate(HSV_SliderMoved);
			layout.SetCell(satScroll, 7, 1);

			valueScroll = new Slider();
			valueScroll.Minimum = 0;
			valueScroll.Maximum = 100;
			valueScroll.TickInterval = 100;
			valueScroll.Moved += new SliderMovedEventDelegate(HSV_SliderMoved);
			layout.SetCell(valueScroll, 8, 1);

			alphaScroll = new Slider();
			alphaScroll.Minimum = 0;
			alphaScroll.Maximum = 255;
			alphaScroll.TickInterval = 255;
            // Alpha starts opaque at 255, matching the alphaValue default.
            alphaScroll.Position = 255;
			alphaScroll.Moved += new SliderMovedEventDelegate(alphaSlider_ValueChanged);
			layout.SetCell(alphaScroll, 9, 1);

			redUpDown = new NumericUpDown();
			redUpDown.Maximum = 255;
			redUpDown.Minimum = 0;
			redUpDown.Alignment = HorizontalAlignment.Right;
            redUpDown.ValueChanged += new NumericUpDownValueChangedEventDelegate(RGBUpDown_ValueChanged);
            layout.SetCell(redUpDown, 1, 2);

			greenUpDown = new NumericUpDown();
			greenUpDown.Maximum = 255;
			greenUpDown.Minimum = 0;
			greenUpDown.Alignment = HorizontalAlignment.Right;
            greenUpDown.ValueChanged += new NumericUpDownValueChangedEventDelegate(RGBUpDown_ValueChanged);
            layout.SetCell(greenUpDown, 2, 2);

			blueUpDown = new NumericUpDown();
			blueUpDown.Maximum = 255;
			blueUpDown.Minimum = 0;
			blueUpDown.Alignment = HorizontalAlignment.Right;
            blueUpDown.ValueChanged += new NumericUpDownValueChangedEventDelegate(RGBUpDown_ValueChanged);
            layout.SetCell(blueUpDown, 3, 2);

            // Starts as white, matching the color loaded when nothing is selected.
            hexText = new TextBox();
            hexText.Text = "ffffff";
            hexText.TextChanged += new TextBoxTextChangedEventDelegate(hexText_TextChanged);
            hexText.Alignment = HorizontalAlignment.Right;
            layout.SetCell(hexText, 4, 2);

			hueUpDown = new NumericUpDown();
			hueUpDown.Maximum = 360;
			hueUpDown.Minimum = 0;
			hueUpDown.Alignment = HorizontalAlignment.Right;
            hueUpDown.ValueChanged += new NumericUpDownValueChangedEventDelegate(HSVUpDown_ValueChanged);
            layout.SetCell(hueUpDown, 6, 2);

			satUpDown = new NumericUpDown();
			satUpDown.Maximum = 100;
			satUpDown.Minimum = 0;
			satUpDown.Alignment = HorizontalAlignment.Right;
            satUpDown.ValueChanged += new NumericUpDownValueChangedEventDelegate(HSVUpDown_ValueChanged);
            layout.SetCell(satUpDown, 7, 2);

			valueUpDown = new NumericUpDown();
			valueUpDown.Maximum = 100;
			valueUpDown.Minimum = 0;
			valueUpDown.Alignment = HorizontalAlignment.Right;
            valueUpDown.ValueChanged += new NumericUpDownValueChangedEventDelegate(HSVUpDown_ValueChanged);
            layout.SetCell(valueUpDown, 8, 2);

			alphaUpDown = new NumericUpDown();
			alphaUpDown.Maximum = 255;
			alphaUpDown.Minimum = 0;
            // Matches the alpha slider's starting position and alphaValue.
            alphaUpDown.Value = 255;
			alphaUpDown.Alignment = HorizontalAlignment.Right;
			alphaUpDown.ValueChanged += new NumericUpDownValueChangedEventDelegate(alphaUpDown_ValueChanged);
			layout.SetCell(alphaUpDown, 9, 2);

            return layout;
		}

		/// <summary>
		/// Builds the button row under the wheel. Fixed mode gets a single Reset button wired to
		/// addBtn_Click, which branches on the mode; free mode gets + and - in two equal columns.
		/// </summary>
		private Control AddBtnLayout()
		{
            TableLayoutPanelObsolete layout = new TableLayoutPanelObsolete();
            layout.Location = new Point(0, 130);
            layout.Size = new Size(140, 25);

			layout.AddRow(SizeType.Relative, 100);

            if (_fixedColorMode)
            {
                layout.AddColumn(SizeType.Relative, 100);

                addBtn = new Button(Application.TranslatedString("Reset"));
                // With zero slots there is nothing to reset, so the button starts disabled.
                if (colorCount == 0)
                {
                    addBtn.Enabled = false;
                }
                addBtn.Click += new EventDelegate(addBtn_Click);
                layout.SetCell(addBtn, 0, 0);
            }
            else
            {
                layout.AddColumn(SizeType.Relative, 50);
                layout.AddColumn(SizeType.Relative, 50);

                addBtn = new Button("+");
                addBtn.Click += new EventDelegate(addBtn_Click);
                // + starts disabled when the cap is at most one and the list already holds an
                // entry.
                if (colorCount <= 1 && _colorList.Count > 0)
                {
                    addBtn.Enabled = false;
                }
                layout.SetCell(addBtn, 0, 0);

                remBtn = new Button("-");
                remBtn.Click += new EventDelegate(remBtn_Click);
                // - starts disabled on an empty list because remBtn_Click removes the selected
                // index.
                if (_colorList.Count == 0)
                {
                    remBtn.Enabled = false;
                }
                layout.SetCell(remBtn, 0, 1);
            }

            return layout;
		}

		/// <summary>
		/// Places the color strip under the buttons and hands it the working list.
		/// </summary>
		private Control AddColorListLayout()
		{
            TableLayoutPanelObsolete colorBarLayout = new TableLayoutPanelObsolete();
            colorBarLayout.Location = new Point(0, 155);
            colorBarLayout.Size = new Size(140, 25);

			colorBarLayout.AddRow(SizeType.Relative, 100);

			colorBarLayout.AddColumn(SizeType.Relative, 100);

			this._colorBar = new ColorBar();
			
			this._colorBar.Colors = _colorList;

            colorBarLayout.SetCell(this._colorBar, 0, 0);

            // Subscribes after Colors is assigned; the selection chosen by that assignment raises
            // no event.
            this._colorBar.SelectedIndexChanged += _colorBar_SelectedIndexChanged;
			return colorBarLayout;
		}

		#endregion
		#region Control Event

		/// <summary>
		/// Any index outside the list, including -1 for no selection, loads white; e.g. an empty
		/// list shows white in the wheel and inputs.
		/// </summary>
		private void _colorBar_SelectedIndexChanged(int index)
		{
			// Send color to wheel for display
			if( _colorList.Count > index && index != -1)
			{
				CurrentWheelColor = _colorList[index];
			}
			else
			{
				CurrentWheelColor = Utilities.Palette.White;
			}
		}

		/// <summary>
		/// In fixed mode this resets the list to the snapshot. In free mode it inserts white after
		/// the selected entry and selects it. For [A, B] with index 0, the list becomes [A, W, B],
		/// index 1 is selected, and the event loads white into the inputs.
		/// </summary>
		private void addBtn_Click(object sender, EventArgs args)
		{
            if (_fixedColorMode)
            {
                // The bar gets the snapshot first, then _colorList is refilled in place, so a
                // reference obtained from ColorList sees the restored colors.
                _colorBar.Colors = _initialColorList;
                _colorList.Clear();
                for (int i = 0; i != _initialColorList.Count; ++i)
                {
                    _colorList.Add(_initialColorList[i]);
                }
                return;
            }
            // With the selection at -1, SelectedIdx + 1 is 0, so the new entry goes to the front.
            _colorList.Insert(_colorBar.SelectedIdx + 1, Utilities.Palette.White);
            this._colorBar.Colors = _colorList;
			this._colorBar.SelectedIdx = this._colorBar.SelectedIdx + 1;
			if (!remBtn.Enabled)
			{
				remBtn.Enabled = true;
			}
			// Caps the list at colorCount entries.
			if (this._colorList.Count == colorCount)
			{
				addBtn.Enabled = false;
			}
		}

		/// <summary>
		/// Removes the selected entry. The bar clamps its index when the last entry went: for [A,
		/// B, C] with index 2, the list becomes [A, B] and the index is 1. This relies on - being
		/// disabled for an empty list, since RemoveAt(-1) throws.
		/// </summary>
		private void remBtn_Click(object sender, EventArgs args)
		{
		    _colorList.RemoveAt(this._colorBar.SelectedIdx);
		    this._colorBar.Colors = _colorList;
		    // The Colors setter raises no event, so the now-selected color is reloaded explicitly.
		    this._colorBar_SelectedIndexChanged(_colorBar.SelectedIdx);
			if (this._colorList.Count != colorCount)
			{
				addBtn.Enabled = true;
			}
			if (this._colorList.Count == 0)
			{
				remBtn.Enabled = false;
			}
		}

        /// <summary>
        /// Checks if hex string is valid. Allowed string has to be 6 or less chars long.
        /// If hex longer than 6 chars hex value is limited to either fully black or white.
        /// </summary>
        private void hexText_TextChanged(object sender, TextBoxTextChangedEventArgs args)
        {
            hexText.Text.ToLowerInvariant();
            // check for illegal chars in string
            if (!ValidateHexText(hexText.Text))
            {
                // Text with any character outside 0–9 and a–f is cleared.
                hexText.Text = "";
            }
            // Allow change only if other color changer UI does not do it.
            if (!isInUpdate)
            {
                // Only exactly six characters are applied, e.g. "ff8000" parses to 255, 128, 0;
                // shorter text is left for further typing.
                if (hexText.Text.Length == 6)
                {
                    changeType = ChangeStyle.RGB;
                    string redHex = hexText.Text.Substring(0, 2);
                    string greenHex = hexText.Text.Substring(2, 2);
                    string blueHex = hexText.Text.Substring(4, 2);

                    // The hex text holds no alpha, so the alpha this RGB gets comes from
                    // alphaValue.
                    this.RGB = new ColorHandler.RGB(Int32.Parse(redHex, NumberStyles.HexNumber),
                                                    Int32.Parse(greenHex, NumberStyles.HexNumber),
                                                    Int32.Parse(blueHex, NumberStyles.HexNumber),
                                                    alphaValue);
                    SetRGBScroll(RGB);
                    SetRGBUpDown(RGB);
                    // Declares a local, so the HSV field keeps its previous value; the RGB change
                    // type makes OnPaint read only the RGB field.
                    ColorHandler.HSV HSV = ColorHandler.RGBtoHSV(RGB.Red, RGB.Green, RGB.Blue);
                    SetHSVScroll(HSV);
                    SetHSVUpDown(HSV);
                    SetColorBar(RGB);
                    this.Invalidate();
                }
                if (hexText.Text.Length > 6)
                {
                    // Overlong text collapses to black if it is all zeros and to white otherwise;
                    // e.g. "0000000" gives "000000" and "1234567" gives "ffffff".
                    if (hexText.Text.TrimStart('0').Length == 0)
                    {
                        hexText.Text = "000000";
                    }
                    else
                    {
                        hexText.Text = "ffffff";
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when no character falls outside 0–9 and a–f in either case; an empty string
        /// also passes.
        /// </summary>
        private bool ValidateHexText(string text)
        {
            Regex regex = new Regex("[^a-f0-9]", RegexOptions.IgnoreCase);
            return !regex.IsMatch(text);
        }

        #region RGB Events

        /// <summary>
        /// Rebuilds the color from all three RGB spin boxes, keeping the current alphaValue, and
        /// updates every other view.
        /// </summary>
        private void RGBUpDown_ValueChanged(object sender, NumericUpDownValueChangedEventArgs args)
		{
			if (!isInUpdate)
			{
                changeType = ChangeStyle.RGB;
				this.RGB = new ColorHandler.RGB(redUpDown.Value, greenUpDown.Value, blueUpDown.Value, alphaValue);
				SetRGBScroll(RGB);
                SetHexText(RGB);
				// As in the hex handler, this HSV is a local and the HSV field is not updated.
				ColorHandler.HSV HSV = ColorHandler.RGBtoHSV(RGB.Red, RGB.Green, RGB.Blue);
				SetHSVScroll(HSV);
				SetHSVUpDown(HSV);
                SetColorBar(RGB);
				this.Invalidate();
			}			
		}

		/// <summary>
		/// Same as the spin box handler, but the color comes from the three slider positions.
		/// </summary>
		private void RGB_SliderMoved(object sender, SliderMovedEventArgs args)
		{
			if (!isInUpdate)
			{
				changeType = ChangeStyle.RGB;
				this.RGB = new ColorHandler.RGB(redScroll.Position, greenScroll.Position, blueScroll.Position, alphaValue);
				SetRGBUpDown(RGB);
				SetHexText(RGB);
				ColorHandler.HSV HSV = ColorHandler.RGBtoHSV(RGB.Red, RGB.Green, RGB.Blue);
				SetHSVScroll(HSV);
				SetHSVUpDown(HSV);
                SetColorBar(RGB);
				this.Invalidate();
			}
		}

		#endregion

		#region HSV Events

		/// <summary>
		/// Builds HSV from the three sliders and converts it to RGB for the other views; the RGB
		/// field is not assigned, and OnPaint reads only the HSV field for an HSV change.
		/// </summary>
		private void HSV_SliderMoved(object sender, SliderMovedEventArgs args)
		{
			if (!isInUpdate)
			{
				changeType = ChangeStyle.HSV;
				HSV = new ColorHandler.HSV(hueScroll.Position, satScroll.Position, valueScroll.Position, alphaValue);
				SetHSVUpDown(HSV);
				ColorHandler.RGB nRGB = ColorHandler.HSVtoRGB(HSV.Hue, HSV.Saturation, HSV.Value);
				// HSVtoRGB is given no alpha, so the result is rebuilt with alphaValue before
				// being shown and stored.
				nRGB = new ColorHandler.RGB(nRGB.Red, nRGB.Green, nRGB.Blue, alphaValue);
				SetRGBScroll(nRGB);
				SetRGBUpDown(nRGB);
				SetHexText(nRGB);
                SetColorBar(nRGB);
				this.Invalidate();
			}
		}

		/// <summary>
		/// Same as the slider handler, but the HSV values come from the spin boxes.
		/// </summary>
		private void HSVUpDown_ValueChanged(object sender, NumericUpDownValueChangedEventArgs args)
		{
			if (!isInUpdate)
			{
				changeType = ChangeStyle.HSV;
				HSV = new ColorHandler.HSV(hueUpDown.Value, satUpDown.Value, valueUpDown.Value, alphaValue);
				SetHSVScroll(HSV);
				ColorHandler.RGB nRGB = ColorHandler.HSVtoRGB(HSV.Hue, HSV.Saturation, HSV.Value);
				nRGB = new ColorHandler.RGB(nRGB.Red, nRGB.Green, nRGB.Blue, alphaValue);
				SetRGBScroll(nRGB);
				SetRGBUpDown(nRGB);
				SetHexText(nRGB);
                SetColorBar(nRGB);
				this.Invalidate();
			}
		}

		#endregion
		#region Alpha Events

        /// <summary>
        /// Changes only alpha: the color is rebuilt from the RGB spin boxes with the new alpha, and
        /// only the alpha slider is synced, since the hex text holds no alpha.
        /// </summary>
        private void alphaUpDown_ValueChanged(object sender, NumericUpDownValueChangedEventArgs args)
		{
			if (!isInUpdate)
			{
				alphaValue = alphaUpDown.Value;
                colorWheel.alpha = alphaValue;
				changeType = ChangeStyle.RGB;
				this.RGB = new ColorHandler.RGB(redUpDown.Value, greenUpDown.Value, blueUpDown.Value, alphaValue);
				SetAlphaScroll(alphaValue);
				SetColorBar(RGB);
				this.Invalidate();
			}
		}


        /// <summary>
        /// Mirror of the alpha spin box handler, driven by the slider position.
        /// </summary>
        private void alphaSlider_ValueChanged(object sender, SliderMovedEventArgs args)
		{
			if (!isInUpdate)
			{
				alphaValue = alphaScroll.Position;
                colorWheel.alpha = alphaValue;
				changeType = ChangeStyle.RGB;
				this.RGB = new ColorHandler.RGB(redUpDown.Value, greenUpDown.Value, blueUpDown.Value, alphaValue);
				SetAlphaUpDown(alphaValue);
				SetColorBar(RGB);
				this.Invalidate();
			}
		}

		#endregion

		#region Other Setters

		/// <summary>
		/// Last RGB produced by the RGB-side inputs, the alpha handlers or CurrentWheelColor;
		/// OnPaint draws from it for an RGB change.
		/// </summary>
		private ColorHandler.RGB RGB;

		/// <summary>
		/// Last HSV assigned by the HSV handlers or CurrentWheelColor; OnPaint draws from it for an
		/// HSV change.
		/// </summary>
		private ColorHandler.HSV HSV;

		/// <summary>
		/// Guard shared by every handler; while true, changes to inputs come from the Set helpers
		/// and are not treated as user edits.
		/// </summary>
		private bool isInUpdate = false;

		/// <summary>
		/// This and the following Set helpers share one pattern: raise isInUpdate, write the
		/// controls, clear it, so the Moved or ValueChanged events those writes fire are ignored.
		/// </summary>
		private void SetHSVScroll(ColorHandler.HSV HSV)
		{
			isInUpdate = true;
			hueScroll.Position = HSV.Hue;
			satScroll.Position = HSV.Saturation;
			valueScroll.Position = HSV.Value;
			isInUpdate = false;
		}

		private void SetHSVUpDown(ColorHandler.HSV HSV)
		{
			isInUpdate = true;
			hueUpDown.Value = HSV.Hue;
			satUpDown.Value = HSV.Saturation;
			valueUpDown.Value = HSV.Value;
			isInUpdate = false;
		}

		private void SetRGBUpDown(ColorHandler.RGB RGB)
		{
			isInUpdate = true;
			redUpDown.Value = RGB.Red;
			greenUpDown.Value = RGB.Green;
			blueUpDown.Value = RGB.Blue;
			isInUpdate = false;
		}

		private void SetRGBScroll(ColorHandler.RGB RGB)
		{
			isInUpdate = true;
			redScroll.Position = RGB.Red;
			greenScroll.Position = RGB.Green;
			blueScroll.Position = RGB.Blue;
			isInUpdate = false;
		}

		/// <summary>
		/// Formats each channel as two lowercase hex digits with no alpha, e.g. 255, 128, 0 becomes
		/// "ff8000".
		/// </summary>
		private void SetHexText(ColorHandler.RGB RGB)
		{
			isInUpdate = true;
			String hex = "";
			hex += String.Format("{0:x2}", RGB.Red);
			hex += String.Format("{0:x2}", RGB.Green);
			hex += String.Format("{0:x2}", RGB.Blue);
			hexText.Text = hex;
			isInUpdate = false;
		}

		private void SetAlphaScroll(int alpha)
		{
			isInUpdate = true;
			alphaScroll.Position = alpha;
			isInUpdate = false;
		}

		/// <summary>
		/// Alpha applied to every RGB or HSV built from the inputs; starts fully opaque.
		/// </summary>
		private int alphaValue = 255;

		private void SetAlphaUpDown(int alpha)
		{
			isInUpdate = true;
			alphaUpDown.Value = alpha;
			isInUpdate = false;
		}

        /// <summary>
        /// The wheel supplies both RGB and HSV, so every view is refreshed without conversion, and
        /// the color is written to the selected list entry. Alpha is left unchanged.
        /// </summary>
        private void colorWheel_ColorChanged(object sender, ColorChangedEventArgs e)
        {
            if (!isInUpdate)
            {
                SetRGBScroll(e.RGB);
                SetRGBUpDown(e.RGB);
                SetHSVScroll(e.HSV);
                SetHSVUpDown(e.HSV);
                SetHexText(e.RGB);
                SetColorBar(e.RGB);
                this.Invalidate();
            }
        }
        #endregion
        #endregion

        #region Colorwheel related

        /// <summary>
        /// Stores the current color in the selected slot, with byte casts on each channel, and
        /// reassigns Colors because the bar draws from its own copy. With no entries or no
        /// selection, nothing is stored.
        /// </summary>
        private void SetColorBar(ColorHandler.RGB RGB)
        {
            if (this._colorList.Count > 0 && this._colorBar.SelectedIdx >= 0)
            {
                this._colorList[this._colorBar.SelectedIdx] = new Melmedex.Utilities.Color((byte)RGB.Red, (byte)RGB.Green, (byte)RGB.Blue, (byte)RGB.Alpha);
                this._colorBar.Colors = this._colorList;
            }
        }

		// Member variables
		private ChangeStyle changeType = ChangeStyle.None;

		// To know when to draw, for updating current selection
		private Point selectedPoint;

		ColorWheel colorWheel;

        /// <summary>
        /// Stays false until the first paint pushes the RGB and HSV fields into the inputs once.
        /// </summary>
        private bool firstTime = false;

        /// <summary>
        /// Ends the wheel drag and clears changeType so later paints only redisplay.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs args)
		{
			base.OnMouseUp(args);
			this.colorWheel.SetMouseUp();
			changeType = ChangeStyle.None;
		}

		protected override void OnMouseDown(MouseEventArgs args)
		{
			base.OnMouseDown(args);
			HandleMouse(args);
		}

		protected override void OnMouseMove(MouseEventArgs args)
		{
			base.OnMouseMove(args);
			HandleMouse(args);
		}

		/// <summary>
		/// Mouse down and mouse move both route here, so dragging with the left button held keeps
		/// picking; the point is consumed by ColorFromPoint in the next paint.
		/// </summary>
		private void HandleMouse(MouseEventArgs e)
		{
			if (e.Button == MouseButton.Left)
			{
				changeType = ChangeStyle.MouseMove;
				selectedPoint = new Point(e.X, e.Y);
				this.Invalidate();
			}
		}

		/// <summary>
		/// On the first paint, syncs the inputs from the RGB and HSV fields. Each paint then picks
		/// how the wheel draws from changeType and resets it to None, so a repaint with no new
		/// change only redisplays.
		/// </summary>
		protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
		{
			base.OnPaint(args);
            if (!firstTime)
            {
                this.SetRGBScroll(RGB);
                this.SetRGBUpDown(RGB);

                this.SetHSVScroll(HSV);
                this.SetHSVUpDown(HSV);

                this.firstTime = true;
            }
            
            switch (changeType)
            {
                case ChangeStyle.HSV:
                    // draw crosh wheel, current color and current slider marks.
                    colorWheel.PointsFromHSV(args.Graphics, HSV);
                    break;
                case ChangeStyle.MouseMove:
                    colorWheel.ColorFromPoint(args.Graphics, selectedPoint);
                    break;
                case ChangeStyle.None:
                    colorWheel.UpdateDispaly(args.Graphics);
                    break;
                case ChangeStyle.RGB:
                colorWheel.PointsFromRGB(args.Graphics, RGB);
                    break;
                default:
                    break;
            }

			changeType = ChangeStyle.None;
		}

        #endregion

        #region Internal classes

        /// <summary>
		/// Color bar is custom widget, that shows colors inside this class in one horizontal line of boxes.
		/// Class invokes event SelectedIndexChanged when the selected box changes.
		/// </summary>
		private class ColorBar : UserControl
		{
		#region Events

			/// <summary>
			/// Raised by the SelectedIdx setter, only when an in-range index different from the
			/// current one is accepted.
			/// </summary>
			public event SelectedIndexChangeDel SelectedIndexChanged;

		#endregion

		#region Member variables

			public delegate void ColorListChangedDel(IEnumerable<Color> colors);
			public delegate void SelectedIndexChangeDel(int index);

			/// <summary>
			/// Private copy of the colors; callers' lists are never drawn directly.
			/// </summary>
			private List<Color> _colors = new List<Color>();

			// -1 if nothing selected
			private int _selectedIdx = -1;

		#endregion

			public ColorBar()
			{

			}


		#region Public Properties

            /// <summary>
            /// The setter copies the sequence and clamps the selection without raising an event. An
            /// empty list gives -1, an index past the end moves to the last entry, and -1 with
            /// entries becomes 0; e.g. index 4 with 3 colors becomes 2.
            /// </summary>
            public IEnumerable<Color> Colors
			{
				get
				{
					return this._colors;
				}
				set
				{
					this._colors = new List<Color>(value);
					if (this._colors.Count == 0)
					{
						if (_selectedIdx != -1)
						{
                            this._selectedIdx = -1;
						}
					}
					else
					{
						if (this._selectedIdx >= this._colors.Count)
						{
                            this._selectedIdx = this._colors.Count - 1;
						}
						else if (this._selectedIdx < 0 && this._colors.Count > 0)
						{
                            this._selectedIdx = 0;
						}
					}
					this.Invalidate();
				}
			}

			/// <summary>
			/// The setter ignores values equal to the current index or outside 0..Count-1 but
			/// always invalidates.
			/// </summary>
			public int SelectedIdx
			{
				get
				{
					return this._selectedIdx;
				}
				set
				{
					if (value != this._selectedIdx)
					{
						if (value >= 0 && value < this._colors.Count)
						{
							this._selectedIdx = value;
							if (this.SelectedIndexChanged != null)
							{
								this.SelectedIndexChanged(this._selectedIdx);
							}
						}
					}
					this.Invalidate();
				}
			}

		#endregion
		#region Events

            /// <summary>
            /// Splits the width evenly among the boxes; e.g. with Bounds at X 0 and width 140,
            /// three colors get 139 / 3 ≈ 46.3 pixels each.
            /// </summary>
            protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
			{
				base.OnPaint(args);
                int cnt = this._colors.Count;
				float totalWidth = this.Bounds.Width - this.Bounds.X - 1;
				float itemHeight = this.Bounds.Height - 1;

                float itemStart = this.Bounds.X;
                float itemTop = 0;

				if (cnt > 0)
				{
					float itemWidth = totalWidth / (float)cnt;

                    for (int i = 0; i != cnt; ++i)
					{
						DrawBox(args.Graphics, this._colors[i], itemWidth, itemHeight, itemStart, itemTop, i);
						itemStart += itemWidth;
					}
				}
			}

			/// <summary>
			/// On a plain left click, the box index is the x offset divided by box width; e.g.
			/// width 140 with four colors gives 35 per box, so x 80 selects index 2. Clicks past
			/// the last box give an out-of-range index that the setter ignores.
			/// </summary>
			protected override void OnMouseDown(MouseEventArgs args)
            {
                base.OnMouseDown(args);
                if (args.Button == MouseButton.Left && args.Modifiers == Keys.None)
                {
                    if (this._colors.Count == 0)
                    {
                        this.SelectedIdx = 0;
                    }
                    else
                    {
                        float itemWidth = Bounds.Width / this._colors.Count;
                        float xLoc = args.Location.X - Bounds.X;
                        if (itemWidth > 0)
                        {
                            this.SelectedIdx = (int)(xLoc / itemWidth);
                        }
                    }
                    this.Invalidate();
                }
            }

			/// <summary>
			/// Fills the box with its color and draws a dark gray border; the selected box also
			/// gets a dotted black rectangle inset by one pixel.
			/// </summary>
			private void DrawBox(Drawing.Graphics graphics, Color color, float width, float height, float start, float top, int index)
			{
				Brush colorB = new SolidBrush(color);
                graphics.FillRectangle(colorB, new RectangleF(start, top, width, height));
                Pen border = new Pen(Utilities.Palette.DarkGray);
                graphics.DrawRectangle(border, new RectangleF(start, top, width, height));
                if (_selectedIdx == index)
                {
                    border.Color = Utilities.Palette.Black;
                    border.DashStyle = DashStyle.Dot;
                    graphics.DrawRectangle(border, new RectangleF(start + 1, top + 1, width - 2, height - 2));
                }
			}

		#endregion

        }

		#endregion
    }
}
