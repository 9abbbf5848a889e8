/*
 * Slider grid-cell widget for numeric specs. The constructor copies the spec's bounds, step,
 * default, read-only flag and a back-reference into the slider cell, and SetValue moves the knob
 * and updates display and edit text. Bounds of any numeric type are widened to double, and a
 * missing bound becomes the full double range. CanAccept handles input equal to either bound by
 * validating the spec's own bound.
 */
using System;
using System.Linq;
using Melmedex.Core;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    internal class SliderCellWidget<T> : Widget<Toolkit.GridViewSliderCell> where T: struct, IComparable
    {
        protected NumberSpec<T> _spec;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <NumberSpec>Number spec object</NumberSpec>
        /// <param name="uiObject"></param> <Toolkit.GridViewSliderCell>Grid view slider cell UI Object</Toolkit.GridViewSliderCell>
        public SliderCellWidget(NumberSpec<T> spec, Toolkit.GridViewSliderCell uiObject)
            : base(spec, uiObject)
        {
            _spec = spec;

            // All setup below runs only with a spec and inside one try block. If a step throws,
            // later steps such as ReadOnly and Tag stay unset, while the knob shape and handler
            // are still applied.
            if (_spec != null)
            {
                try
                {
                    if (spec.Min != null)
                    {
                        // Double and float bounds are unboxed directly; any other type goes
                        // through its string form and Double.Parse, so an int bound of 5 becomes
                        // 5.0.
                        if (spec.Min is double)
                            uiObject.Minimum = (double)(object)spec.Min;
                        else if (spec.Min is float)
                            uiObject.Minimum = (double)(float)(object)spec.Min;
                        else
                            uiObject.Minimum = Double.Parse(OptionsHelper.ConvertObjectToString(spec.Min), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                        uiObject.Minimum = double.MinValue;

                    if (spec.Max != null)
                    {
                        if (spec.Max is double)
                            uiObject.Maximum = (double)(object)spec.Max;
                        else if (spec.Max is float)
                            uiObject.Maximum = (double)(float)(object)spec.Max;
                        else
                            uiObject.Maximum = Double.Parse(OptionsHelper.ConvertObjectToString(spec.Max), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                        uiObject.Maximum = double.MaxValue;

                    if (spec.TypeString == "Real" || spec.TypeString == "Double")
                    {
                        // For Real or Double specs with a range under 100, the step is one
                        // hundredth of the range, so Min 0 and Max 10 give 0.1. With no bounds,
                        // MaxValue minus MinValue overflows to infinity and the step is left
                        // alone.
                        if ((uiObject.Maximum - uiObject.Minimum) < 100)
                            uiObject.IncrementBy = ((uiObject.Maximum - uiObject.Minimum) / 100);
                    }

                    if (spec.Default != null)
                    {
                        uiObject.Text = OptionsHelper.ConvertObjectToString(spec.Default);
                    }

                    uiObject.ReadOnly = spec.IsReadOnly;
                    uiObject.Tag = this;
                }
                catch (Exception)
                {

                }
            }

            uiObject.KnobType = Toolkit.GridViewSliderCell.KnobShape.Rectangle;

            uiObject.ValueChanged += uiObject_ValueChanged;
        }

        private void uiObject_ValueChanged(object sender, Toolkit.GridViewSliderCellValueChangedEventArgs args)
        {
        }

        /// <summary>
        /// Set the value for the cell
        /// </summary>
        /// <param name="displayText"></param> <string>DIsplay text</string>
        internal override void SetValue(string displayText)
        {
            if (String.IsNullOrEmpty(displayText))
            {
                // Empty text moves the knob to the spec default and leaves the cell text
                // unchanged.
                if (!String.IsNullOrEmpty(_spec.Default.ToString()))
                    _uiObject.Value = Double.Parse(OptionsHelper.ConvertObjectToString(_spec.Default), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign, System.Globalization.CultureInfo.InvariantCulture);
                return;
            }

            double result = Double.Parse(displayText, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowTrailingSign, System.Globalization.CultureInfo.InvariantCulture);
            _uiObject.Value = result;
            _uiObject.Text = OptionsHelper.GetDisplayString(result);
            // The edit text is read back from the cell's Value with current-culture formatting,
            // unlike the invariant parse above.
            _uiObject.EditText = _uiObject.Value.ToString();
        }

        internal override bool CanAccept(DataSpec spec, string value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                // Unlike the other number widgets, an exception from normalization is not caught
                // here and reaches the caller.
                value = GetValueFromDisplay(value);
            }

            // Input matching a bound's string form is decided by validating the spec's own Min or
            // Max; every check here uses _spec, not the spec argument.
            if (value == _uiObject.Minimum.ToString())
                return _spec.Validate(_spec.Min, UIManager.SafeQueryContext) != null;
            else if (value == _uiObject.Maximum.ToString())
                return _spec.Validate(_spec.Max, UIManager.SafeQueryContext) != null;

            return base.CanAccept(_spec, value);
        }

        internal override string GetValueFromDisplay(string displayText)
        {
            if (String.IsNullOrEmpty(displayText) && _spec.HasDefault)
            {
                // An empty value returns the default's string form directly, without passing it
                // through the double converter.
                return OptionsHelper.ConvertObjectToString(_spec.Default);
            }
            return OptionsHelper.ConvertInputDoubleValueString(displayText);
        }
    }

}
