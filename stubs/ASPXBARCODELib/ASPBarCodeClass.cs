// Stand-in for the outside COM barcode component ASPXBARCODELib, which can't be had here: it hands the
// symbol to zint and adds the comments, the frame and the turn with System.Drawing. The README lists the
// settings it keeps and draws nothing from.
namespace ASPXBARCODELib
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;

	// The numbers are zint's own, so each value passes to zint unchanged.
	public enum Symbol { sEAN13 = 13, sUPCA = 34, s2D_PDF417 = 55, s2D_MAXICODE = 57, s2D_QRCode = 58, s2D_DataMatrix = 71, s2D_MicroPDF417 = 84, s2D_Azteccode = 92 }
	public enum BorderStyle { }
	public enum Orientation { }
	public enum MicroPDF417Format { }
	public enum MaxiCodeMode { }
	public enum DataMatrixStartChar { }
	public enum DataMatrixFormat { }
	public enum DataMatrixEncode { }
	public enum QRVersion { }
	public enum QRFNC1Option { }
	public enum QRErrorLevel { }

	public class FontDisp : stdole.IFontDisp
	{
		public string Name { get; set; }
		public decimal Size { get; set; }
		public bool Bold { get; set; }
		public bool Italic { get; set; }
		public bool Underline { get; set; }
		public bool Strikethrough { get; set; }
		public short Weight { get; set; }
		public short Charset { get; set; }
	}

	public class ASPBarCodeClass
	{
		public Symbol barSymbology;
		public string barMessage, barTopComment, barBottomComment, barSupplement;
		public BorderStyle barBorder;
		public short barHeight, barNarrowWidth, barQuietZone, barCDEnable, barBearerMode;
		public int barRatio;
		public Orientation barOrientation;
		// Packed 0x00BBGGRR.
		public uint BackColor, barColor;
		public stdole.IFontDisp barTopFont = new FontDisp(), barBottomFont = new FontDisp(), barMessageFont = new FontDisp();
		public short barPDF417NoOfColumns, barPDF417SecurityLevel;
		public MicroPDF417Format barMicroPDF417Format;
		public string barMaxiCodeClassCode, barMaxiCodeCountryCode, barMaxiCodePostCode;
		public MaxiCodeMode barMaxiCodeMode;
		public bool barDataMatrixFNC1;
		public DataMatrixStartChar barDataMatrixStartChar;
		public DataMatrixFormat barDataMatrixFormat;
		public DataMatrixEncode barDataMatrixEncodeMode;
		public bool barAztecMesasSingleSide;
		public string barAztecMesasHostMessage;
		public Symbol barAztecMesasHostSymbology;
		public short barAztecMesasErrorLevel;
		public QRVersion barQRVersionNumber;
		public QRFNC1Option barQRFNC1;
		public QRErrorLevel barQRErrorCorrectionLevel;

		// The image's size in thousandths of an inch, at 96 pixels to the inch.
		public int barBoundaryWidth
		{
			get { return Draw().Width * 1000 / 96; }
		}

		public int barBoundaryHeight
		{
			get { return Draw().Height * 1000 / 96; }
		}

		public object ReadBinary()
		{
			MemoryStream png = new MemoryStream();
			Draw().Save(png, ImageFormat.Png);
			return png.ToArray();
		}

		private Bitmap Draw()
		{
			Color back = ColorTranslator.FromWin32((int)BackColor);
			Color fore = ColorTranslator.FromWin32((int)barColor);
			string sArgs = "--direct --filetype=PNG -b " + (int)barSymbology + " --height=" + barHeight + " --whitesp=" + barQuietZone
				+ " --scale=" + barNarrowWidth + " --fg=" + ToHex(fore) + " --bg=" + ToHex(back) + (barMessageFont.Bold ? " --bold" : "");
			string sData = barMessage;
			switch(barSymbology)
			{
				case Symbol.s2D_PDF417:
					sArgs += " --cols=" + barPDF417NoOfColumns + " --secure=" + barPDF417SecurityLevel;
					break;
				case Symbol.s2D_MicroPDF417:
					sArgs += " --vers=" + (int)barMicroPDF417Format;
					break;
				case Symbol.s2D_MAXICODE:
					sArgs += " --mode=" + (int)barMaxiCodeMode;
					if((int)barMaxiCodeMode == 2 || (int)barMaxiCodeMode == 3)
					{
						sArgs += " --primary=" + Quote(barMaxiCodePostCode + barMaxiCodeCountryCode + barMaxiCodeClassCode);
					}
					break;
				case Symbol.s2D_DataMatrix:
					sArgs += " --vers=" + (int)barDataMatrixFormat + (barDataMatrixFNC1 ? " --gs1" : "");
					break;
				case Symbol.s2D_Azteccode:
					sArgs += " --secure=" + barAztecMesasErrorLevel;
					break;
				case Symbol.s2D_QRCode:
					sArgs += " --vers=" + (int)barQRVersionNumber + " --secure=" + (int)barQRErrorCorrectionLevel + ((int)barQRFNC1 == 1 ? " --gs1" : "");
					break;
				default:
					sArgs += (barCDEnable == 1 ? " --vers=1" : "") + (barBearerMode == 1 ? " --bind --border=2" : "");
					if((barSymbology == Symbol.sEAN13 || barSymbology == Symbol.sUPCA) && !string.IsNullOrEmpty(barSupplement))
					{
						sData += "+" + barSupplement;
					}
					break;
			}

			ProcessStartInfo info = new ProcessStartInfo("zint", sArgs + " --data=" + Quote(sData));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			MemoryStream png = new MemoryStream();
			using(Process zint = Process.Start(info))
			{
				zint.StandardOutput.BaseStream.CopyTo(png);
				string sError = zint.StandardError.ReadToEnd();
				zint.WaitForExit();
				// zint writes no image when it fails; a warning, such as for a 0 out of range, comes with one.
				if(png.Length == 0)
				{
					throw new InvalidOperationException(sError);
				}
			}
			Bitmap symbol = new Bitmap(png);

			Size top = Measure(barTopComment, barTopFont);
			Size bottom = Measure(barBottomComment, barBottomFont);
			Bitmap image = new Bitmap(Math.Max(symbol.Width, Math.Max(top.Width, bottom.Width)), top.Height + symbol.Height + bottom.Height);
			using(Graphics g = Graphics.FromImage(image))
			using(Brush brush = new SolidBrush(fore))
			{
				g.Clear(back);
				g.DrawImage(symbol, (image.Width - symbol.Width) / 2, top.Height, symbol.Width, symbol.Height);
				if(top.Height > 0)
				{
					g.DrawString(barTopComment, ToFont(barTopFont), brush, (image.Width - top.Width) / 2, 0);
				}
				if(bottom.Height > 0)
				{
					g.DrawString(barBottomComment, ToFont(barBottomFont), brush, (image.Width - bottom.Width) / 2, top.Height + symbol.Height);
				}
				if((int)barBorder == 1)
				{
					g.DrawRectangle(new Pen(fore), 0, 0, image.Width - 1, image.Height - 1);
				}
			}
			image.RotateFlip((RotateFlipType)barOrientation);
			return image;
		}

		// Mono splits a process's arguments as a shell does, where nothing in single quotes is special.
		private static string Quote(string sText)
		{
			return "'" + sText.Replace("'", "'\\''") + "'";
		}

		private static string ToHex(Color color)
		{
			return string.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
		}

		private static Font ToFont(stdole.IFontDisp pFont)
		{
			return new Font(pFont.Name, (float)pFont.Size, (pFont.Bold ? FontStyle.Bold : 0) | (pFont.Italic ? FontStyle.Italic : 0));
		}

		// An empty comment takes no room.
		private static Size Measure(string sText, stdole.IFontDisp pFont)
		{
			if(string.IsNullOrEmpty(sText))
			{
				return Size.Empty;
			}
			using(Graphics g = Graphics.FromImage(new Bitmap(1, 1)))
			{
				return Size.Ceiling(g.MeasureString(sText, ToFont(pFont)));
			}
		}
	}
}
