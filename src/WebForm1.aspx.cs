/*
 * Builds a barcode for each request from posted form fields and leaves it in
 * Session["BarcodeObj"], from which the coding page streams it as a PNG. OnInit runs
 * SaveParamIntoSessions, which creates a new barcode object, stores it, then sets its properties
 * field by field, using GetColor for colours and GetFont for the three fonts. The chosen symbology
 * decides which extra 2D fields are read, and for MaxiCode also how the BarcodeImage control is
 * sized. Every numeric field must be present and parse as an integer, or int.Parse throws and the
 * page fails.
 */
namespace ASPBarCodeNetCSharpDemo
{
	using System;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Summary description for WebForm1.
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Image BarcodeImage;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;


		/// <summary>
		/// Maps a colour name to a BGR value with red in the low byte, so "Red" gives 0x000000FF
		/// and "Blue" gives 0x00FF0000. Matching is exact and case-sensitive; any other name also
		/// yields red, and a null name throws.
		/// </summary>
		private int GetColor(string sColor)
		{
			int nColor;

			if(sColor.CompareTo("Black") == 0)
			{
				nColor = 0;
			}
			else if(sColor.CompareTo("White") == 0)
			{
				nColor = 0x00FFFFFF;
			}
			else if(sColor.CompareTo("Blue") == 0)
			{
				nColor = 0x00FF0000;
			}
			else if(sColor.CompareTo("Green") == 0)
			{
				nColor = 0x0000FF00;
			}
			else if(sColor.CompareTo("Red") == 0)
			{
				nColor = 0x000000FF;
			}
			else
			{
				nColor = 0x000000FF;
			}

			return nColor;
		}


		/// <summary>
		/// Fills pFont from the form fields whose names are passed in; a checkbox counts as checked
		/// only when its value is exactly "on", and an absent field leaves that style off.
		/// </summary>
		private void GetFont(stdole.IFontDisp pFont, string sName, string sSize, string sItalic, string sBold)
		{
			// name
			pFont.Name = Request.Form[sName];
			// Size must be an integer string; a missing or fractional value makes int.Parse throw.
			pFont.Size = int.Parse(Request.Form[sSize]);
			string sProp = Request.Form[sItalic];
			if(sProp != null && sProp.CompareTo("on") == 0) 
			{
				pFont.Italic = true;
			}
			else
			{
				pFont.Italic = false;
			}

			sProp = Request.Form[sBold];
			if(sProp != null && sProp.CompareTo("on") == 0) 
			{
				pFont.Bold = true;
			}
			else
			{
				pFont.Bold = false;
			}
		}

		private void SaveParamIntoSessions()
		{
			ASPXBARCODELib.ASPBarCodeClass barcode = new ASPXBARCODELib.ASPBarCodeClass();

			// Stored before any property is set; each request replaces the session's earlier
			// barcode with this new one.
			Session["BarcodeObj"] = barcode;

			string sProp = Request.Form["Symbo"];
			// The symbology is set first because the block further down reads it back to choose
			// which 2D fields apply.
			barcode.barSymbology = (ASPXBARCODELib.Symbol)int.Parse(sProp);

			// message 
			barcode.barMessage = Request.Form["Msg"];

			// border style
			barcode.barBorder = (ASPXBARCODELib.BorderStyle)int.Parse(Request.Form["BT"]);

			// barcode height
			barcode.barHeight = (short)int.Parse(Request.Form["HI"]);

			// barcode width
			barcode.barNarrowWidth = (short)int.Parse(Request.Form["NW"]);

			// quiet zone
			barcode.barQuietZone = (short)int.Parse(Request.Form["QZ"]);

			// ratio
			barcode.barRatio = int.Parse(Request.Form["RA"]);

			// top comment
			barcode.barTopComment = Request.Form["TC"];

			// bottom comment
			barcode.barBottomComment = Request.Form["BC"];

			// Orientation
			barcode.barOrientation = (ASPXBARCODELib.Orientation)int.Parse(Request.Form["OR"]);

			// Background color
			barcode.BackColor = (uint)GetColor(Request.Form["BGC"]);

			// Foreground color
			barcode.barColor = (uint)GetColor(Request.Form["BAC"]);

			// top font
			stdole.IFontDisp tfont = barcode.barTopFont;
			GetFont(tfont, "TFN", "TFS", "TFI", "TFB");
			// The font is read from the property, changed by GetFont, then assigned back so the
			// barcode is given the new settings.
			barcode.barTopFont = tfont;

			// bottom font
			stdole.IFontDisp bfont = barcode.barBottomFont;
			GetFont(bfont, "BFN", "BFS", "BFI", "BFB");
			barcode.barBottomFont = bfont;

			// message font
			stdole.IFontDisp mfont = barcode.barMessageFont;
			GetFont(mfont, "MFN", "MFS", "MFI", "MFB");
			barcode.barMessageFont = mfont;

			// supplemental data 
			barcode.barSupplement = Request.Form["SUP"];

			// Check digit enable
			sProp = Request.Form["CE"];
			if(sProp != null && sProp.CompareTo("on") == 0) 
			{
				// The check-digit and bearer flags are numeric: 1 when the box was posted as "on",
				// otherwise 0.
				barcode.barCDEnable = 1;
			}
			else
			{
				barcode.barCDEnable = 0;
			}

			// Bearer Bar Mode
			sProp = Request.Form["BM"];
			if(sProp != null && sProp.CompareTo("on") == 0) 
			{
				barcode.barBearerMode = 1;
			}
			else
			{
				barcode.barBearerMode = 0;
			}

			// Set Two dimensional barcode Properties 
			ASPXBARCODELib.Symbol sym = barcode.barSymbology;
			// Only one branch runs; symbologies not listed here read no extra fields, so those
			// fields need not be posted.
			if(sym == ASPXBARCODELib.Symbol.s2D_PDF417)
			{
				barcode .barPDF417NoOfColumns = (short)int.Parse(Request.Form["PDFCN"]);
				barcode .barPDF417SecurityLevel = (short)int.Parse(Request.Form["PDFEL"]);
			}
			else if (sym == ASPXBARCODELib.Symbol.s2D_MicroPDF417)
			{
				barcode.barMicroPDF417Format = (ASPXBARCODELib.MicroPDF417Format)int.Parse(Request.Form["MPDFF"]);
			}
			else if (sym == ASPXBARCODELib.Symbol.s2D_MAXICODE)
			{
				barcode.barMaxiCodeClassCode = Request.Form["MXCC"];
				barcode.barMaxiCodeCountryCode = Request.Form["MXCOC"];
				barcode.barMaxiCodePostCode = Request.Form["MXPC"];
				barcode.barMaxiCodeMode = (ASPXBARCODELib.MaxiCodeMode)int.Parse(Request.Form["MXM"]);
			}
			else if (sym == ASPXBARCODELib.Symbol.s2D_DataMatrix)
			{
				sProp = Request.Form["DMXF"];
				if(sProp != null && sProp.CompareTo("on") == 0) 
				{
					barcode.barDataMatrixFNC1 = true;
				}
				else
				{
					barcode.barDataMatrixFNC1 = false;
				}
				barcode.barDataMatrixStartChar = (ASPXBARCODELib.DataMatrixStartChar)int.Parse(Request.Form["DMXSC"]);
				barcode.barDataMatrixFormat = (ASPXBARCODELib.DataMatrixFormat)int.Parse(Request.Form["DMXFM"]);
				barcode.barDataMatrixEncodeMode = (ASPXBARCODELib.DataMatrixEncode)int.Parse(Request.Form["DMXEM"]);
			}
			else if (sym == ASPXBARCODELib.Symbol.s2D_Azteccode)
			{
				sProp = Request.Form["AZSS"];
				if(sProp != null && sProp.CompareTo("on") == 0) 
				{
					barcode.barAztecMesasSingleSide = true;
				}
				else
				{
					barcode.barAztecMesasSingleSide = false;
				}

				barcode.barAztecMesasHostMessage = Request.Form["AZHMSG"];
				barcode.barAztecMesasHostSymbology = (ASPXBARCODELib.Symbol)int.Parse(Request.Form["AZHSYM"]);
				barcode.barAztecMesasErrorLevel = (short)int.Parse(Request.Form["AZEL"]);
			}
			else if (sym == ASPXBARCODELib.Symbol.s2D_QRCode )
			{
				barcode.barQRVersionNumber = (ASPXBARCODELib.QRVersion)int.Parse(Request.Form["QRVER"]);
				barcode.barQRFNC1 = (ASPXBARCODELib.QRFNC1Option)int.Parse(Request.Form["QRFNC"]);
				barcode.barQRErrorCorrectionLevel = (ASPXBARCODELib.QRErrorLevel)int.Parse(Request.Form["QREL"]);


			}

			if(barcode.barSymbology == ASPXBARCODELib.Symbol.s2D_MAXICODE)
			{
				// for MaxiCode, sizes the image to the barcode's bounding dimensions (thousandths of an inch)
				Unit w = new Unit((double)barcode.barBoundaryWidth/1000, System.Web.UI.WebControls.UnitType.Inch); 																	
				// For example, a boundary height of 1500 gives a 1.5 inch image.
				Unit h = new Unit((double)barcode.barBoundaryHeight/1000, System.Web.UI.WebControls.UnitType.Inch); 																	
				BarcodeImage.Width = w;
				BarcodeImage.Height = h;

			}
			else
			{
				// for Barcode image
				BarcodeImage.Width = Unit.Empty;
				// Unit.Empty leaves the control's width and height unset, so the browser uses the
				// image's own size.
				BarcodeImage.Height = Unit.Empty;
			}

		}

		private void Page_Load(object sender, System.EventArgs e)
		{
		}



		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);

			// Runs after base.OnInit on every request to the page, including one with no form
			// post, and before Page_Load.
			SaveParamIntoSessions();
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
