/*
 * Drop-down cell that draws an optional image beside its text. Setting Image caches its size, and
 * TextBounds, ImageBounds and GetPreferredClientSize use that size to make room for the image.
 * Painting draws the base cell first and then the image on top of it at ImageBounds.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using ImagePosition = Melmedex.UI.Toolkit.GridViewTextCell.ImagePosition;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Summary description for GridViewImageDropDownCell.
	/// </summary>
	public class GridViewImageDropDownCell : GridViewDropDownCell
	{
		protected const int PADDING_BETWEEN_IMAGE_AND_TEXT = 5;
		/// <summary>
		/// Width threshold below which the text area counts as empty, so the image is placed by
		/// alignment alone.
		/// </summary>
		private float TOLERANCE = Single.Epsilon;
		private Image _image;
		Size _imageSize;
		ImagePosition _imagePosition;

		#region Constructors

		public GridViewImageDropDownCell() : base()
		{
			_imagePosition = ImagePosition.Left;
		}

		#endregion

		#region Public properties

		public Image Image
		{
			get
			{
				return _image;
			}
			set
			{
				// On a change the cached image size is refreshed before the cached cell size is
				// invalidated and the cell is repainted.
				if (value != Image)
				{
					_image = value;
					CacheImageSize();
					MarkCachedSizeInvalid();
					MarkCellDirty();
				}
			}
		}

		public virtual GridViewTextCell.ImagePosition RelativeImagePosition
		{
			get
			{
				return _imagePosition;
			}
			set
			{
				if (value == RelativeImagePosition)
					return;
				_imagePosition = value;
				MarkCellDirty();
			}
		}

		protected Drawing.RectangleF ImageBounds
		{
			get
			{
				RectangleF clientBounds = ClientBounds;
				RectangleF textBounds = TextBounds;

				float x = clientBounds.X;
				// When there is a text area, the image sits beside it with the 5-unit gap. For
				// example, text starting at x 40 with a 16-wide image on the left puts the image
				// at x 19. Any other position keeps the client X.
				if (System.Math.Abs(textBounds.Width) > TOLERANCE)
				{
					switch (RelativeImagePosition)
					{
						case ImagePosition.Left:
							x = TextBounds.Left - (_imageSize.Width + PADDING_BETWEEN_IMAGE_AND_TEXT);
							break;
						case ImagePosition.Right:
							x = TextBounds.Right + PADDING_BETWEEN_IMAGE_AND_TEXT;
							break;
					}
				}
				else
				{

					// With no text area, the image is placed in the client bounds by the
					// horizontal part of TextAlignment.
					switch (TextAlignment)
					{
						case Alignment.TopLeft:
						case Alignment.MiddleLeft:
						case Alignment.BottomLeft:
							x = clientBounds.X;
							break;
						case Alignment.TopCenter:
						case Alignment.MiddleCenter:
						case Alignment.BottomCenter:
							x = clientBounds.X + (clientBounds.Width - _imageSize.Width) / 2f;
							break;
						case Alignment.TopRight:
						case Alignment.MiddleRight:
						case Alignment.BottomRight:
							x = clientBounds.Right - _imageSize.Width;
							break;
					}
				}

				float y = clientBounds.Y;
				switch (TextAlignment)
				{
					case Alignment.TopLeft:
					case Alignment.TopCenter:
					case Alignment.TopRight:
						y = clientBounds.Y;
						break;
					case Alignment.MiddleLeft:
					case Alignment.MiddleCenter:
					case Alignment.MiddleRight:
						y = clientBounds.Y + (clientBounds.Height - _imageSize.Height) / 2f;
						break;
					case Alignment.BottomLeft:
					case Alignment.BottomCenter:
					case Alignment.BottomRight:
						y = clientBounds.Bottom - _imageSize.Height;
						break;
				}
				// When bottom alignment would start a tall image above the area, the image is
				// centred vertically instead.
				if(y < clientBounds.Y)
					y = clientBounds.Y + (clientBounds.Height - _imageSize.Height) / 2f;

				return new RectangleF(x, y, _imageSize.Width, _imageSize.Height);
			}
		}

		/// <summary>
		/// The text area is shifted only when image and text share a side. A left image with left
		/// alignment moves X right and shrinks the width by the image width plus 5; a right image
		/// with right alignment only shrinks the width. Centred text keeps the base bounds.
		/// </summary>
		protected internal override RectangleF TextBounds
		{
			get
			{
				RectangleF bounds = base.TextBounds;
				if (Image == null)
					return bounds;

				float offset = _imageSize.Width + PADDING_BETWEEN_IMAGE_AND_TEXT;

				if (RelativeImagePosition == ImagePosition.Left &&
					(TextAlignment == Alignment.TopLeft ||
					TextAlignment == Alignment.MiddleLeft ||
					TextAlignment == Alignment.BottomLeft))
				{
					bounds.Width -= offset;
					bounds.X += offset;
				}

				if (RelativeImagePosition == ImagePosition.Right &&
					(TextAlignment == Alignment.TopRight ||
					TextAlignment == Alignment.MiddleRight ||
					TextAlignment == Alignment.BottomRight))
				{
					bounds.Width -= offset;
				}
				return bounds;
			}
		}

		public override SizeF GetPreferredClientSize(bool forceUnwrappedText)
		{
			SizeF size = base.GetPreferredClientSize(forceUnwrappedText);
			if (Image == null)
				return size;

			// Centred text reserves the image width plus the gap on both sides so it stays
			// centred. For example, 80-wide text with a 16-wide image needs 122 when centred and
			// 101 otherwise. The height grows to at least the image height.
			if (TextAlignment == Alignment.BottomCenter || TextAlignment == Alignment.MiddleCenter || TextAlignment == Alignment.TopCenter)
				size.Width += (_imageSize.Width + PADDING_BETWEEN_IMAGE_AND_TEXT) * 2;
			else
				size.Width += _imageSize.Width + PADDING_BETWEEN_IMAGE_AND_TEXT;
			if (size.Height < _imageSize.Height)
				size.Height = _imageSize.Height;
			return size;
		}

		protected override void OnPaint(Graphics graphics)
		{
			base.OnPaint(graphics);
			DrawImage(graphics);
		}

		private void CacheImageSize()
		{
			if (_image == null)
				_imageSize = Size.Empty;
			else
				_imageSize = Image.Size;
		}

		private void DrawImage(Graphics graphics)
		{
			if (Image == null)
				return;
			// ImageBounds is truncated to integer coordinates for drawing.
			graphics.DrawImage(Image, Rectangle.Truncate(ImageBounds));
		}

		#endregion
	}
}
