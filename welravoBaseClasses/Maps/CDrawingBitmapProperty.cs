/*
 * Stores a Bitmap property as text: ToString writes the image as base64-encoded PNG, and parse
 * decodes such text back into a new Bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using telrara.Helpers;
using telrara.Objects;

namespace welravo.Maps
{
	public class CDrawingBitmapProperty : CProperty<Bitmap>
	{
		public CDrawingBitmapProperty()
		{

		}

		public CDrawingBitmapProperty(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName)
		{
		}

		public override string ToString()
		{
			string str = "";
			if (_value != null)
			{
				synchronizeField();

				using (var stream = new MemoryStream())
				{
					// Saving runs on the main thread and the call waits for it, so the stream is
					// filled before it is rewound and read.
					ThreadHelper.RunInMainThreadWait(() => _value.Save(stream, ImageFormat.Png));
					stream.Seek(0, SeekOrigin.Begin);
					str = Convert.ToBase64String(stream.ToArray());
				}
			}

			return str;
		}

		public override bool parse(string str)
		{
			Bitmap value = null;

			// An empty string sets the value to null.
			if (str.Length > 0)
			{
				var imgData = Convert.FromBase64String(str);
				// поток остаётся открытым, пока жив Bitmap (GDI+ читает из него при сохранении и рисовании)
				value = new Bitmap(new MemoryStream(imgData));
			}

			return setValue(value);
		}
	}
}
