namespace Melmedex.UI.Toolkit.SWF
{
	using System;
	using S = System.Windows.Forms;
	using SD = System.Drawing;
	using U = Melmedex.UI.Toolkit.SD.UtilityFunctions;

	/// <summary>
	/// A borderless, topmost form that shows HTML help in an embedded browser with a drop shadow.
	/// It closes on any click, on focus loss, or when a link is clicked.
	/// </summary>
	public class RichTextToolTip : S.Form
	{
		private string _text;
		private MyWebBrowser _webBrowser;
		private SD.Rectangle _toolTipRect;
		private SD.Rectangle _shadowRect;

		public event WhatsThisLinkClickedEventDelegate LinkClicked;

		public RichTextToolTip()
		{
			//Set the style
			this.SetStyle(S.ControlStyles.DoubleBuffer, true);
			// Painting is done entirely in OnPaint, double-buffered, and redrawn on resize, so the
			// shadow and box stay consistent.
			this.SetStyle(S.ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(S.ControlStyles.UserPaint, true);
			this.SetStyle(S.ControlStyles.ResizeRedraw, true);

			//Set the backcolor
			this.BackColor = SD.Color.Lime;
			// Lime is the transparency key, so the form area not covered by the box or shadow is
			// see-through. Drawn content must therefore avoid pure lime.
			TransparencyKey = SD.Color.Lime;

			//Others
			ShowInTaskbar = false;
			FormBorderStyle = S.FormBorderStyle.None;

			_webBrowser = new MyWebBrowser();
			_webBrowser.LinkClicked += new WhatsThisLinkClickedEventDelegate(WebBrowser_LinkClicked);
		}

		public void Show(string text, S.IWin32Window window, SD.Point point)
		{
			_text = text;

			//Set the text
			_webBrowser.Navigate("about:blank");
            // The text is inserted as raw HTML into the body, so markup in it is rendered and
            // links in it become clickable.
            _webBrowser.Document.Write("<html><head></head><body bgcolor=FFFFE1 topmargin=\"10\" leftmargin=\"15\">" + text + "</body></html>");

			//Handle the html links
			_webBrowser.AttachHandlersToLinks();

			//Handle click events
			_webBrowser.Document.Click += new System.Windows.Forms.HtmlElementEventHandler(Document_Click);

			//Set the start position
			StartPosition = S.FormStartPosition.Manual;

			//Set values
			SD.Point newPoint = point;
			// Sizing must happen after the document is written, because it measures the rendered
			// body.
			CalculateBoundsOfChildrenObjects();

			//Set the point
			int formHalfWidth = this.Width / 2;
			// Centres the tip horizontally on the point and drops it 4 pixels below. For example,
			// a 200-pixel-wide form shown at x = 500 starts at x = 400.
			newPoint.Offset(-formHalfWidth, 4);

			//Check the location of the tooltip
			CheckLocation(ref newPoint);

			//Set the location
			Location = newPoint;

			// The browser is added on every Show call. Adding a control that is already present
			// has no effect in Windows Forms.
			Controls.Add(_webBrowser);

			//Show
			TopMost = true;
			base.Show();

			//Focus on the control - avoids having to deal with click issues
			_webBrowser.Document.Focus();
			// This handler is attached after focusing, so focus moving to the document does not
			// close the tip. It is attached again on every Show.
			_webBrowser.Document.LosingFocus += new System.Windows.Forms.HtmlElementEventHandler(Document_LosingFocus);
		}

		public new void Hide()
		{
			// Hiding disposes the form, because Close is the only path; a closed form cannot be
			// shown again.
			Close();
		}

		public new void Close()
		{
			// Close is deferred to the message queue so it can be called from inside browser and
			// document event handlers without disposing the form while they are still running.
			this.BeginInvoke((S.MethodInvoker)delegate()
			{
			  base.Close();
			});
		}

		protected override void OnPaint(S.PaintEventArgs e)
		{
			base.OnPaint(e);

			//Create the colours
			SD.Color color = U.DrawingFunctions.ConvertMelvirenColor(new Melmedex.Utilities.Color(0xFF, 0xFF, 0xE1));
			// The fill matches the body bgcolor written in Show, so the box border and the page
			// join seamlessly.
			SD.Color shadowColor = U.DrawingFunctions.ConvertMelvirenColor(new Melmedex.Utilities.Color(0x76, 0x74, 0x6F));

			//Draw shadow
			e.Graphics.FillRectangle(new SD.SolidBrush(shadowColor), _shadowRect);

			// The box is drawn after the shadow so it overlaps it, leaving the shadow visible only
			// along the right and bottom 4-pixel offset.
			e.Graphics.FillRectangle(new SD.SolidBrush(color), _toolTipRect);
			e.Graphics.DrawRectangle(SD.Pens.Black, _toolTipRect);
		}

		#region Mouse Events

		protected override void OnMouseClick(S.MouseEventArgs e)
		{
			base.OnMouseClick(e);

			Close();
		}
		#endregion

		/// <summary>
		/// This method will calculate the pixel size required by the rich text
		/// </summary>
		private void CalculateBoundsOfChildrenObjects()
		{
			// Assumes the document has a body element, which Show always writes.
			S.HtmlElementCollection elementCollection = _webBrowser.Document.GetElementsByTagName("body");

			//This is the size needed to fit the entire html
			SD.Size formattedTextSize = elementCollection[0].ScrollRectangle.Size;

			//Check the width:height ratio. If the height is more than 1.2 times the width then make it wider
			CheckWidthToHeightRatio(ref formattedTextSize, elementCollection[0]);

			// The extra 4 pixels make room for the shadow offset and the extra 1 for the border.
			// For example, 300×100 content gives a 305×105 form, a 300×100 browser and 301×101
			// rectangles.
			int width = formattedTextSize.Width + 4 + 1;
			int height = formattedTextSize.Height + 4 + 1;

			//Set window and internal control size
			Size = new SD.Size(width, height);
			// The browser sits at (1,1), inside the 1-pixel black border drawn in OnPaint.
			_webBrowser.Size = new SD.Size(width - 5, height - 5);

			//Set the offset location of the web browser - 1 padding
			_webBrowser.Location = new SD.Point(1, 1);

			//Set the Rects
			SD.Size rectSize = new SD.Size(width - 4, height - 4);
			_toolTipRect = new SD.Rectangle(new SD.Point(0, 0), rectSize);
			// The shadow rectangle is the same size as the box, offset by 4 pixels, which is the
			// padding added to width and height above.
			_shadowRect = new SD.Rectangle(new SD.Point(4, 4), rectSize);
		}

		/// <summary>
		/// Checks the location of the tooltip
		/// </summary>
		/// <param name="pt"></param>
		private void CheckLocation(ref SD.Point pt)
		{
			// Clamping uses the working area of the screen containing the point, so the taskbar is
			// avoided on that monitor.
			SD.Rectangle screenBounds = S.Screen.GetWorkingArea(pt);

			int maxY = screenBounds.Y + screenBounds.Height - this.Height;
			int maxX = screenBounds.X + screenBounds.Width - (this.Width + 1);

			// The lower bound is screenBounds.X and screenBounds.Y, so on a monitor with negative
			// coordinates the tip stays on that monitor.
			if (pt.X < screenBounds.X)
			{
				pt.X = screenBounds.X;
			}
			else if (pt.X >= maxX)
			{
				pt.X = maxX;
			}

			if (pt.Y < screenBounds.Y)
			{
				pt.Y = screenBounds.Y;
			}
			else if (pt.Y >= maxY)
			{
				pt.Y = maxY;
			}
		}

		/// <summary>
		/// Checks the height to the size of the screen and resizes the with when
		/// the formatted text (html) is too long
		/// </summary>
		/// <param name="formattedTextSize">The size</param>
		/// <param name="body">The html element</param>
		private void CheckWidthToHeightRatio(ref SD.Size formattedTextSize, S.HtmlElement body)
		{
			// Widening stops at half of the primary screen's working width, even when the tip is
			// shown on another monitor.
			int maxWidth = (int)(S.Screen.PrimaryScreen.WorkingArea.Width * 0.5);
			int newWidth = _webBrowser.Width;

			// Text that is too tall for its width is widened by half again each round and
			// re-measured, until the height is at most 1.2 times the width or the width cap is
			// reached.
			while (formattedTextSize.Height > formattedTextSize.Width * 1.2)
			{
				newWidth = (int)(formattedTextSize.Width * 1.5);

				//Cant have it wider than this so we have to stop at some point
				if (newWidth > maxWidth)
				{
					newWidth = maxWidth;
					break;
				}

				_webBrowser.Width = newWidth;
				// Re-measuring after each width change is what makes the loop end, because the
				// text reflows into fewer lines.
				formattedTextSize = body.ScrollRectangle.Size;
			}

			//Update for error checking
			_webBrowser.Width = newWidth;
			// Runs even when the loop did not, so the browser width is always reset to newWidth.
			// Without a loop iteration that is the browser's current width.
			formattedTextSize = body.ScrollRectangle.Size;
		}

		//Close if document loses focus
		private void Document_LosingFocus(object sender, System.Windows.Forms.HtmlElementEventArgs e)
		{
			// Only focus leaving the document entirely closes the tip; moving between elements
			// inside it does not.
			if (e.ToElement == null)
			{
				Close();
			}
		}

		//Close for document clicks - any click
		private void Document_Click(object sender, System.Windows.Forms.HtmlElementEventArgs e)
		{
			Close();
		}

		private void WebBrowser_LinkClicked(object sender, WhatsThisLinkClickedEventArgs args)
		{
			//Close first just to be sure
			Close();

			//Pass it on
			if (LinkClicked != null)
			{
				LinkClicked(this, args);
			}
		}

		/// <summary>
		/// Custom class so that links can be intercepted
		/// </summary>
		private class MyWebBrowser : S.WebBrowser
		{
			public MyWebBrowser()
			{
				// Navigation is off so links cannot replace the help content; clicks are reported
				// through LinkClicked instead.
				AllowNavigation = false;
				AllowWebBrowserDrop = false;
				ScrollBarsEnabled = false;
				IsWebBrowserContextMenuEnabled = false;
			}

			public event WhatsThisLinkClickedEventDelegate LinkClicked;

			internal void AttachHandlersToLinks()
			{
				foreach (System.Windows.Forms.HtmlElement element in Document.Links)
				{
					string link = element.GetAttribute("href");
					// Only links with a non-empty href raise LinkClicked.
					if (link.Length > 0)
                    {
                        element.Click += new S.HtmlElementEventHandler(OnLinkClicked);
                    }
				}
			}

			protected override void OnNavigating(S.WebBrowserNavigatingEventArgs e)
			{
                // Only the blank page used for writing content may load; every other navigation is
                // cancelled.
                if (e.Url.ToString() != "about:blank")
                {
                    e.Cancel = true;
                }

				base.OnNavigating(e);
			}

			protected virtual void OnLinkClicked(object sender, System.Windows.Forms.HtmlElementEventArgs e)
			{
				S.HtmlElement elem = sender as S.HtmlElement;
				if (elem == null)
				{
					return;
				}

				if (LinkClicked != null)
				{
					string link = elem.GetAttribute("href");
                    // Relative hrefs come back prefixed with about:blank or about:, so the prefix
                    // is stripped to give listeners the link as written. For example,
                    // about:blanktopic becomes topic.
                    if (link.StartsWith("about:blank"))
                    {
                        link = link.Remove(0, 11);
                    }

                    if (link.StartsWith("about:"))
                    {
                        link = link.Remove(0, 6);
                    }
					LinkClicked(this, new WhatsThisLinkClickedEventArgs(link));
				}
			}
		}
	}
}
