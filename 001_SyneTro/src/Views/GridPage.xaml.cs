/*
 * Builds a statement report PDF from the shared report data in
 * VertexAppManager.Instance.DataBuffer, which must be filled before the report is made.
 * AddtoCartButton_Clicked creates a one-page document. OpenPos_Header then paints a logo, a name
 * and account banner, and an account summary box straight onto that page, and the transaction
 * history grid is drawn beneath them. The saved bytes go to Save, which copies them into a new
 * portrait document, closes the modal page and opens the file through the save-and-view plugin.
 * ClosedTrans_HeaderAndFooterExporting separately builds a repeating page header for a grid export
 * event.
 */
using System;
using System.Linq;
using Syncfusion.Pdf;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using SyneTro.Responses;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using System.IO;
using SyneTro.ViewsModels;
using Plugin.XamarinFormsSaveOpenPDFPackage;
using Syncfusion.Pdf.Grid;
using System.Reflection;
using System.Net;
using System.Threading.Tasks;
using Syncfusion.SfDataGrid.XForms.Exporting;

namespace SyneTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GridPage : ContentPage
	{
		public GridPage(ObservableCollection<OpenPosition> positions)
		{
			InitializeComponent();
		}
		public GridPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Reads the shared statement positions buffer on every access, so bindings always see its
		/// current contents.
		/// </summary>
		public ObservableCollection<OpenPosition> positions {
			get { return VertexAppManager.Instance.DataBuffer.StatementPositionsBuffer; }
		}
		/// <summary>
		/// The order is fixed: the summary is painted first, and the grid is placed at y 400. That
		/// is below the summary box, which ends at 313, and below the Open Positions bar at 389.
		/// </summary>
		public void AddtoCartButton_Clicked()
		{
			PdfDocument doc = new PdfDocument();

			PdfPage page = doc.Pages.Add();

			var Table = new PdfGrid();

			// ToList takes a snapshot, so the grid binds to a fixed list rather than to the live
			// buffer.
			var History = VertexAppManager.Instance.DataBuffer.StatementTransBuffer.ToList();

			Table.DataSource = History;

			Table.ApplyBuiltinStyle(PdfGridBuiltinStyle.GridTable3Accent6);

			PdfGridHeaderCollection headers = Table.Headers;

			// Header cells are renamed by column index. This assumes the generated columns are in
			// this order and that there are at least seven. Columns 2 to 4 keep their generated
			// names.
			headers[0].Cells[0].Value = "Type";
			headers[0].Cells[1].Value = "Date Time";
			headers[0].Cells[5].Value = "Buy Sell";
			headers[0].Cells[6].Value = "Close/TP Price";

			OpenPos_Header(page);

			Table.Draw(page, new PointF(10, 400));

			// The stream is left positioned at its end after saving and is passed as both stream
			// arguments of Save.
			MemoryStream stream = new MemoryStream();
			doc.Save(stream);
			doc.Close(true);
			Save("Statement_Report.pdf", "application/pdf", stream, stream);
		}

		/// <summary>
		/// Fixed literals are handed to the plugin for the file name and content type. The single
		/// source stream is merged into a fresh document with portrait page settings.
		/// </summary>
		public async void Save(string fileName, string contentType, MemoryStream stream, MemoryStream stream1)
		{
			Stream[] streamsList = { stream };
			PdfDocument finaldoc = new PdfDocument();
			finaldoc.PageSettings.Orientation = PdfPageOrientation.Portrait;
			PdfDocument.Merge(finaldoc, streamsList);
			var st5 = new MemoryStream();
			finaldoc.Save(st5);
			// Wait blocks the calling thread for two seconds before the modal page is popped.
			System.Threading.Tasks.Task.Delay(2000).Wait();
			await VertexAppManager.Instance.Navigation.PopModalAsync();
			// The viewer opens only after the modal page has been dismissed, and the user picks
			// the app that shows the file.
			await CrossXamarinFormsSaveOpenPDFPackage.Current.SaveAndView("Statement_Report.pdf", "application/pdf", st5, PDFOpenContext.ChooseApp);
		}

		/// <summary>
		/// Handles a grid-export header event by building a 245-point-high template. It is assigned
		/// to the document template's Top, so it repeats on every exported page.
		/// </summary>
		private void ClosedTrans_HeaderAndFooterExporting(object sender, PdfHeaderFooterEventArgs e)
		{
			var Width = e.PdfPage.GetClientSize().Width;

			PdfPageTemplateElement header = new PdfPageTemplateElement(Width, 245);

			var assem = Assembly.GetExecutingAssembly();

			PdfFont phoneFont = new PdfStandardFont(PdfFontFamily.Helvetica, 10);
			PdfFont nameFont = new PdfStandardFont(PdfFontFamily.Helvetica, 15);
			PdfGraphics headerGraphics = header.Graphics;
			// A 1-point-high rectangle drawn with a 20-point pen gives a gray band about 20 points
			// tall around y 110, so the white text at y 104 falls inside it.
			RectangleF bounds1 = new RectangleF(13, 110, Width, 1);
			headerGraphics.DrawRectangle(new PdfPen(PdfBrushes.DarkGray, 20), bounds1);

			PdfFont headFont = new PdfStandardFont(PdfFontFamily.Helvetica, 12);
			headerGraphics.DrawString($"Name:{VertexAppManager.Instance.DataBuffer.ReportAccount.FirstName}    Account:{VertexAppManager.Instance.DataBuffer.ReportAccount.AccountId}     From:{VertexAppManager.Instance.DataBuffer.ReportFromDate}     To:{VertexAppManager.Instance.DataBuffer.ReportTODate}", headFont, PdfBrushes.White, new PointF(5, 104));


			RectangleF bounds2 = new RectangleF(10, 234, 980, 1);
			headerGraphics.DrawRectangle(new PdfPen(PdfBrushes.DarkGray, 22), bounds2);
			// Width / 2 - 70 roughly centres the title on the second band, which is drawn with a
			// 22-point pen around y 234.
			headerGraphics.DrawString("Closed Transaction", nameFont, PdfBrushes.White, new PointF(Width / 2 - 70, 224));



			e.PdfDocumentTemplate.Top = header;
		}

		/// <summary>
		/// Downloads the whole response body synchronously. Any failure throws to the caller, and
		/// OpenPos_Header catches it.
		/// </summary>
		private byte[] DownloadPdfStream(string URL)
		{
			WebClient webClient = new WebClient();
			Uri u = new Uri(URL);
			return webClient.DownloadData(u);
		}

		private void OpenPos_Header(PdfPage pdfPage)
		{

			//Gets the width of the client area.
			float pageWidth = pdfPage.GetClientSize().Width;

			//Creates the header with specified width and height measurement.
			PdfPageTemplateElement header = new PdfPageTemplateElement(pageWidth, 400);

			var assem = Assembly.GetExecutingAssembly();

			// Starts as an empty array, so a failed download leaves the length at zero and the
			// logo is skipped.
			byte[] imageBytes = new byte[0];
			try
			{
				imageBytes = DownloadPdfStream("https://webtrader.example/webtrader/CompaniesLogo/" + VertexAppManager.Instance.SelectedServer.CompanyName + ".png");
			}
			catch (System.Exception)
			{

			}

			MemoryStream stream = new MemoryStream(imageBytes);

			if (imageBytes.Length != 0)
			{
				//Loads the image from stream.
				PdfImage image = PdfImage.FromStream(stream);

				int Imagewidth = image.Width;
				int Imageheight = image.Height;
				// Scales the logo to a height of 90 and caps its width at 250. For example, a
				// 400x200 image gives ratio 0.45 and width 180, while an 800x100 image gives 720,
				// which is clamped to 250 and stretched to fit.
				double ratio = (double)90 / Imageheight;
				float width = (float)(Imagewidth * ratio);
				if (width > 250)
				{
					width = 250;
				}
				pdfPage.Graphics.DrawImage(image, 0, 0, width, 90);
			}
			// The embedded Calibri font resource is loaded once, and its stream backs every
			// TrueType font created below.
			var stream1 = typeof(MainPage).GetTypeInfo().Assembly.GetManifestResourceStream("SyneTro.Font.calibril.ttf");


			PdfFont phoneFont = new PdfTrueTypeFont(stream1, 12, PdfFontStyle.Regular);
			PdfFont nameFont = new PdfTrueTypeFont(stream1, 15, PdfFontStyle.Regular);
			PdfFont headFont = new PdfTrueTypeFont(stream1, 11, PdfFontStyle.Bold);
			PdfGraphics pageGraphics = pdfPage.Graphics;
			PdfFont headFont2 = new PdfStandardFont(PdfFontFamily.Helvetica, 15, PdfFontStyle.Bold);
			PdfStringFormat format = new PdfStringFormat();
			format.Alignment = PdfTextAlignment.Center;
			format.Alignment = PdfTextAlignment.Center;
			// Like the export header, this 1-point rectangle drawn with a 20-point pen makes a
			// shaded band; the banner text at y 102 is written in white over it.
			RectangleF bounds1 = new RectangleF(3, 110, pageWidth - 10, 1);
			pageGraphics.DrawRectangle(new PdfPen(PdfBrushes.DarkGray, 20), bounds1);

			PdfFont headFont1 = new PdfTrueTypeFont(stream1, 12, PdfFontStyle.Regular);
			pageGraphics.DrawString($"Name: {VertexAppManager.Instance.DataBuffer.ReportAccount.FirstName}    Account: {VertexAppManager.Instance.DataBuffer.ReportAccount.AccountId}    From:{VertexAppManager.Instance.DataBuffer.ReportFromDate}     To:{VertexAppManager.Instance.DataBuffer.ReportTODate}", headFont1, PdfBrushes.White, new PointF(5, 102));

			// The summary box outlines y 146 to 313. The bands at 188, 233 and 280 shade alternate
			// rows: labels on shaded rows are drawn white, and labels on plain rows are drawn
			// black.
			RectangleF bounds2 = new RectangleF(2, 146, pageWidth - 3, 167);
			RectangleF bounds22 = new RectangleF(13, 188, pageWidth - 10, 1);
			RectangleF bounds25 = new RectangleF(13, 233, pageWidth - 10, 1);
			RectangleF bounds27 = new RectangleF(13, 280, pageWidth - 10, 1);
			pageGraphics.DrawRectangle(new PdfPen(PdfBrushes.Black, 1), bounds2);
			pageGraphics.DrawString("Account Summary", headFont, PdfBrushes.Black, new PointF(pageWidth / 2 - 30, 153));
			pageGraphics.DrawRectangle(new PdfPen(PdfBrushes.DarkGray, 22), bounds22);
			pageGraphics.DrawRectangle(new PdfPen(PdfBrushes.DarkGray, 22), bounds27);
			pageGraphics.DrawString("Beg. Balance:", phoneFont, PdfBrushes.White, new PointF(5, 180));
			// Values use the "#,##0.00" format, so 1234.5 prints as "1,234.50" and -0.456 as
			// "-0.46".
			pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.PrevMargin.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.White, new PointF(75, 180));
			pageGraphics.DrawString("Margin In/Out:", phoneFont, PdfBrushes.Black, new PointF(5, 203));
			pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.Deposit.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.Black, new PointF(75, 203));
			pageGraphics.DrawRectangle(new PdfPen(PdfBrushes.DarkGray, 22), bounds25);
			pageGraphics.DrawString("Trading P/L:", phoneFont, PdfBrushes.White, new PointF(5, 225));
			pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.TradingPL.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.White, new PointF(75, 225));
			pageGraphics.DrawString("Comm:", phoneFont, PdfBrushes.Black, new PointF(5, 249));
			pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.Commission.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.Black, new PointF(75, 249));
			pageGraphics.DrawString("Equity:", phoneFont, PdfBrushes.Black, new PointF(275, 249));
			pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.Equity.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.Black, new PointF(400, 249));

			// AccountType 0 shows Cash at x 175/275. Any other type shows Balance from led at x
			// 275/400, in the same row.
			if (VertexAppManager.Instance.DataBuffer.StatementReportSummary.AccountType == 0)
			{
				pageGraphics.DrawString("Cash:", phoneFont, PdfBrushes.White, new PointF(175, 180));
				pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.Cash.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.White, new PointF(275, 180));
			}
			else
			{
				pageGraphics.DrawString("Balance:", phoneFont, PdfBrushes.White, new PointF(275, 180));
				pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.led.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.White, new PointF(400, 180));
			}
			pageGraphics.DrawString("Flt P/L:", phoneFont, PdfBrushes.Black, new PointF(275, 203));
			pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.FloatingPL.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.Black, new PointF(400, 203));
			pageGraphics.DrawString("Credit:", phoneFont, PdfBrushes.White, new PointF(275, 225));
			pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.Credit.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.White, new PointF(400, 225));
			pageGraphics.DrawString("Int:", phoneFont, PdfBrushes.White, new PointF(5, 272));
			pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.Interest.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.White, new PointF(75, 272));
			// AccountType 0 adds assets and holding values. Other types show free margin from
			// EffMargin and used margin from AccountSummary.ReqMargin, which comes from a
			// different buffer object than the rest of the summary.
			if (VertexAppManager.Instance.DataBuffer.StatementReportSummary.AccountType == 0)
			{
				pageGraphics.DrawString("Assets Value:", phoneFont, PdfBrushes.White, new PointF(275, 272));
				pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.AssetsValue.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.White, new PointF(400, 272));
				pageGraphics.DrawString("Holding value:", phoneFont, PdfBrushes.Black, new PointF(5, 295));
				pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.HoldingValue.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.Black, new PointF(75, 295));
			}
			else
			{
				pageGraphics.DrawString("Free Margin:", phoneFont, PdfBrushes.White, new PointF(275, 272));
				pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.StatementReportSummary.EffMargin.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.White, new PointF(400, 272));
				pageGraphics.DrawString("Used Margin:", phoneFont, PdfBrushes.Black, new PointF(5, 295));
				pageGraphics.DrawString(VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin.ToString("#,##0.00") ?? "", phoneFont, PdfBrushes.Black, new PointF(75, 295));

			}

			// This bar heads the positions area, and the caller draws the grid at y 400, just
			// below it.
			RectangleF bounds3 = new RectangleF(10, 389, pageWidth, 1);
			pageGraphics.DrawRectangle(new PdfPen(PdfBrushes.DarkGray, 22), bounds3);
			pageGraphics.DrawString("Open Positions", nameFont, PdfBrushes.White, new PointF(pageWidth / 2 - 30, 378));
		}
	}
}
