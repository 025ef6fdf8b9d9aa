/*
 * Starts the site once through a shared fixture, which also reads the form's default field values,
 * then each test posts those defaults with a few changes and fetches the drawn image in the same
 * session. Checks run on the raw PNG bytes: the signature, the width and height from the header,
 * and the first decoded pixel. The tests cover the default page, each two-dimensional symbology,
 * MaxiCode's size in inches, settings that should alter the image, and an error answer for bad
 * EAN-13 data.
 */
namespace ASPBarCodeNetCSharpDemo.Tests
{
	using System.Buffers.Binary;
	using System.Diagnostics;
	using System.IO.Compression;
	using System.Text.RegularExpressions;
	using Xunit;

	/// <summary>
	/// Starts the site with start.sh once for all tests, and stops its whole process tree at the end.
	/// </summary>
	public class Site : IDisposable
	{
		private readonly Process server;
		public readonly Dictionary<string, string> Defaults = new Dictionary<string, string>();

		public Site()
		{
			// Four levels up from the output folder: from tests/bin/Debug/net8.0/ this reaches the
			// folder that holds tests, where start.sh lies.
			string sRoot = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
			server = Process.Start("bash", Path.Combine(sRoot, "start.sh"));
			// Until the server listens, .Result wraps the connection failure in an
			// AggregateException; the filter retries 60 times a second apart, and the 61st failure
			// (i = 60) escapes and fails the fixture.
			for(int i = 0; ; i++)
			{
				try
				{
					// The form's fields with their defaults: a select's selected option, a checkbox left out.
					string sForm = new HttpClient().GetStringAsync(SiteTests.Address).Result;
					// Group 2 is a value written right after the name, as an input has; group 3 is
					// the value of the first option marked selected after it, as a select has.
					// Only one of them matches, so joining them gives that one value.
					foreach(Match m in Regex.Matches(sForm, "name=\"(\\w+)\"(?: value=\"([^\"]*)\"|>.*?value=\"([^\"]*)\" selected)", RegexOptions.Singleline))
					{
						Defaults[m.Groups[1].Value] = m.Groups[2].Value + m.Groups[3].Value;
					}
					return;
				}
				catch(AggregateException) when(i < 60)
				{
					Thread.Sleep(1000);
				}
			}
		}

		public void Dispose()
		{
			server.Kill(true);
		}
	}

	public class SiteTests : IClassFixture<Site>
	{
		public const string Address = "http://127.0.0.1:8080/";
		private readonly Site site;

		public SiteTests(Site site)
		{
			this.site = site;
		}

		/// <summary>
		/// Posts the form's defaults with the given changes ("CE=on") to WebForm1.aspx, then gets coding.aspx in that session.
		/// </summary>
		private (string page, HttpResponseMessage image, byte[] png) Draw(params string[] changes)
		{
			// A copy, so changes in one test never reach the shared defaults.
			Dictionary<string, string> form = new Dictionary<string, string>(site.Defaults);
			foreach(string sChange in changes)
			{
				// The key ends at the first '=', and the value is everything after it, so
				// "Msg=a=b" sets Msg to "a=b". A key the form lacks is added.
				form[sChange.Split('=')[0]] = sChange.Substring(sChange.IndexOf('=') + 1);
			}
			// The image is fetched with this same client, whose default handler keeps the cookies
			// set by the post, so coding.aspx sees the posted settings.
			HttpClient client = new HttpClient { BaseAddress = new Uri(Address) };
			string sPage = client.PostAsync("WebForm1.aspx", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
			HttpResponseMessage image = client.GetAsync("coding.aspx").Result;
			return (sPage, image, image.Content.ReadAsByteArrayAsync().Result);
		}

		private static (int width, int height) SizeOf(byte[] png)
		{
			Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
			// After the 8-byte signature come IHDR's length and type (4 bytes each), so width sits
			// at offset 16 and height at 20, both big-endian.
			return (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
		}

		// The first row's first pixel is stored as it is whatever the row's filter.
		private static byte[] TopLeftPixel(byte[] png)
		{
			MemoryStream data = new MemoryStream();
			// Each chunk is length, type, data and CRC, so the next one starts 12 + length bytes
			// on. The IDAT data, joined in order, forms one zlib stream.
			for(int i = 8, nLength; i < png.Length; i += 12 + nLength)
			{
				nLength = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(i));
				if(System.Text.Encoding.ASCII.GetString(png, i + 4, 4) == "IDAT")
				{
					data.Write(png, i + 8, nLength);
				}
			}
			data.Position = 0;
			// Four bytes: the first row's filter byte, then three colour bytes, which are R, G, B
			// for an 8-bit RGB image.
			byte[] pixel = new byte[4];
			new ZLibStream(data, CompressionMode.Decompress).ReadExactly(pixel);
			return pixel[1..];
		}

		[Fact]
		public void DefaultFormDrawsCode128()
		{
			var result = Draw();
			Assert.Equal("20", site.Defaults["Symbo"]);
			Assert.Contains("<img id=\"BarcodeImage\" src=\"coding.aspx\" />", result.page);
			Assert.Contains("href=\"default.htm\">Back</a>", result.page);
			Assert.Equal("image/png", result.image.Content.Headers.ContentType.MediaType);
			SizeOf(result.png);
		}

		[Theory]
		[InlineData("Symbo=55", "PDFCN=4", "PDFEL=5")]
		[InlineData("Symbo=84", "MPDFF=2")]
		[InlineData("Symbo=71", "Msg=[01]09501101530003", "DMXF=on", "DMXFM=12")]
		[InlineData("Symbo=92", "AZEL=3", "AZSS=on")]
		[InlineData("Symbo=58", "Msg=[01]09501101530003", "QRVER=5", "QRFNC=1", "QREL=4")]
		public void TwoDimensionalSymbologiesDraw(params string[] changes)
		{
			var result = Draw(changes);
			Assert.Equal(System.Net.HttpStatusCode.OK, result.image.StatusCode);
			SizeOf(result.png);
		}

		[Fact]
		public void MaxiCodeImageIsSizedInInches()
		{
			var result = Draw("Symbo=57", "Msg=Hello");
			var size = SizeOf(result.png);
			Match m = Regex.Match(result.page, "style=\"height:([0-9.]+)in;width:([0-9.]+)in;\"");
			// A pixel count over 96 gives inches, and page and image must agree within 0.01 inch.
			Assert.Equal(size.height / 96.0, double.Parse(m.Groups[1].Value), 0.01);
			Assert.Equal(size.width / 96.0, double.Parse(m.Groups[2].Value), 0.01);
		}

		[Fact]
		public void SettingsChangeTheImage()
		{
			Assert.Equal(new byte[] { 0, 0, 255 }, TopLeftPixel(Draw("BGC=Blue").png));
			Assert.Equal(new byte[] { 255, 0, 0 }, TopLeftPixel(Draw("BGC=Purple").png));
			// Only the corner pixel is read, so these checks see the background, or with BT=1
			// whatever is drawn over the corner.
			Assert.Equal(new byte[] { 0, 0, 0 }, TopLeftPixel(Draw("BT=1").png));

			var upright = SizeOf(Draw().png);
			var turned = SizeOf(Draw("OR=1").png);
			// A quarter turn swaps width and height.
			Assert.Equal((upright.height, upright.width), turned);
			Assert.True(SizeOf(Draw("TC=Top").png).height > upright.height);
			Assert.True(SizeOf(Draw("BM=on").png).height > upright.height);
			// Both images use the same Code 39 data, so only CE=on can make the first one wider.
			Assert.True(SizeOf(Draw("Symbo=8", "Msg=CODE39", "CE=on").png).width > SizeOf(Draw("Symbo=8", "Msg=CODE39").png).width);
		}

		[Fact]
		public void LettersInEan13AnswerAnError()
		{
			// Letters can't be encoded in EAN-13, so the image request must fail with a server
			// error instead of returning a PNG.
			var result = Draw("Symbo=13", "Msg=ABC");
			Assert.Equal(System.Net.HttpStatusCode.InternalServerError, result.image.StatusCode);
			Assert.NotEqual("image/png", result.image.Content.Headers.ContentType.MediaType);
		}
	}
}
