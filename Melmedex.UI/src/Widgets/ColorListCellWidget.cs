/*
 * Edits a list of colors in a grid colour drop-down cell, bound to either a color-list spec or a
 * single RGB spec. Values arrive as a color sequence or as comma-separated text with four
 * space-separated byte numbers per color. GetValue writes the list back as comma-joined text built
 * from each color's ToString.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    internal class ColorListCellWidget : Widget<GridViewColourDropDown>
    {
        private GridViewColourDropDown _widget;

        public ColorListCellWidget(ListSpec<Melmedex.Utilities.Color> p_spec, GridViewColourDropDown p_widget)
            : base(p_spec, p_widget)
        {
            _widget = p_widget;
            _widget.Tag = this;
            p_widget.ReadOnly = p_spec.IsReadOnly;
        }

        public ColorListCellWidget(RgbColorSpec p_spec, GridViewColourDropDown p_widget)
            : base(p_spec, p_widget)
        {
            _widget = p_widget;
            _widget.Tag = this;
            p_widget.ReadOnly = p_spec.IsReadOnly;
        }

        internal override DataSpec Spec
        {
            get { return base.Spec; }
            set
            {
                // Keeps the cell's read-only flag in step whenever the spec is replaced.
                _widget.ReadOnly = value.IsReadOnly;
                base.Spec = value;
            }
        }

        internal override void SetValue(string p_colorList)
        {
            if (p_colorList == null)
                return;

            String[] colors = p_colorList.Split(',');
            List<Melmedex.Utilities.Color> colorlist = new List<Melmedex.Utilities.Color>();
            for (int i = 0; i != colors.Length; ++i)
            {
                // Leading and trailing spaces, quotes and brackets are stripped before splitting,
                // so "[10 20 30 255]" yields four numbers.
                String[] color = colors[i].Trim(' ', '\"', '[', ']').Split(' ');

                // Only entries with exactly four parts become colors; byte.Parse throws on parts
                // that are not numbers or are above 255.
                if (color.Length == 4)
                {
                    colorlist.Add(
                        new Melmedex.Utilities.Color(byte.Parse(color[0]), byte.Parse(color[1]),
                         byte.Parse(color[2]), byte.Parse(color[3])));
                }
                else if (color.Length != 0)
                {
                    // Entries with any other part count are logged and skipped, including an empty
                    // entry from a trailing comma, which splits into one empty part.
                    Console.WriteLine("Unable to parse string {0} as a color", colors[i]);
                }
            }
            // The parsed list replaces the cell's colors even when it is empty.
            _widget.Colors = colorlist;
        }


        internal override void SetValue(Object value)
        {
            //Check if it can be cast to List
            if (value is System.Collections.Generic.IEnumerable<Melmedex.Utilities.Color>)
            {
                _widget.Colors = value as System.Collections.Generic.IEnumerable<Melmedex.Utilities.Color>;
                return;
            }

            if (value is String)
            {
                SetValue(value as string);
                return;
            }
            Console.WriteLine("Could not set the Color list widget with : {0}", value);
        }

        /// <summary>
        /// oldValue is ignored and the text is always returned; two colors give "a,b" with no
        /// trailing comma.
        /// </summary>
        internal override Object GetValue(Object oldValue)
        {
            //Get the color list
            string colorList = "";
            List<Melmedex.Utilities.Color> colors =
                new List<Melmedex.Utilities.Color>(_widget.Colors);
            for (int i = 0; i != colors.Count; ++i)
            {
                colorList += colors[i] + ((i + 1 != colors.Count) ? "," : "");
            }


            return colorList;
        }
    }
}
