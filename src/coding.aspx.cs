namespace ASPBarCodeNetCSharpDemo
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;

	/// <summary>
	/// Summary description for coding.
	/// </summary>
	public class coding : System.Web.UI.Page
	{


		private void Page_Load(object sender, System.EventArgs e)
		{
			// Null if WebForm1 has not run in this session or the session expired: there is no
			// barcode to write.
			ASPXBARCODELib.ASPBarCodeClass barcode = (ASPXBARCODELib.ASPBarCodeClass)Session["BarcodeObj"];
			if(barcode == null)
			{
				Response.StatusCode = 404;
				return;
			}

			Response.Expires = 0;

			Response.Buffer  = true;
			Response.Clear(); 

			Response.ContentType = "image/png";
			
			Response.BinaryWrite((byte[])barcode.ReadBinary());
			// Ends the response so no page markup follows the PNG bytes.
			Response.End();

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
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
