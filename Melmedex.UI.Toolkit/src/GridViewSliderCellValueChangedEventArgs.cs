/*
 * Carries a slider cell's new value as a float fixed at construction; only toolkit code can create
 * one.
 */
namespace Melmedex.UI.Toolkit
{
    using System;

    public class GridViewSliderCellValueChangedEventArgs : EventArgs
    {
        private float _curValue;

        internal GridViewSliderCellValueChangedEventArgs(float curValue)
        {
            _curValue = curValue;
        }

        public float CurrentValue
        {
            get { return _curValue; }
        }
    }
}
