/*
 * OnLayout and OnWrite share the document field. OnLayout makes a fresh PDF for the attributes the
 * print service sends. OnWrite draws into that PDF and then closes it, so each OnWrite needs an
 * OnLayout before it.
 */
using Android.Content;
using Android.Graphics.Pdf;
using Android.OS;
using Android.Print;
using Android.Print.Pdf;
using Android.Runtime;
using Android.Views;

namespace ZenreZo.Droid
{
    /// <summary>
    /// Prints one view on one page: OnLayout reports a one-page document, OnWrite draws the view
    /// scaled to the page's width into a PDF and writes it to the file the print service gives.
    /// </summary>
    public class MyPrintDocumentAdapter : PrintDocumentAdapter
    {
        readonly Context context;
        readonly View view;
        PrintedPdfDocument document;

        public MyPrintDocumentAdapter(Context context, View view)
        {
            this.context = context;
            this.view = view;
        }

        public override void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras)
        {
            document = new PrintedPdfDocument(context, newAttributes);
            PrintDocumentInfo info = new PrintDocumentInfo.Builder("PegSolitaire.pdf")
                .SetContentType(PrintContentType.Document)
                .SetPageCount(1)
                .Build();
            // Passing true tells the print framework that the layout changed, so it asks for the
            // content again through OnWrite.
            callback.OnLayoutFinished(info, true);
        }

        public override void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback)
        {
            PdfDocument.Page page = document.StartPage(0);
            // Fits the view's width to the page: for example, a page 595 wide and a view 1190
            // pixels wide give 0.5, and the height shrinks by the same factor.
            float scale = (float)page.Info.PageWidth / view.Width;
            page.Canvas.Scale(scale, scale);
            view.Draw(page.Canvas);
            document.FinishPage(page);
            using (OutputStreamInvoker output = new OutputStreamInvoker(new Java.IO.FileOutputStream(destination.FileDescriptor)))
            {
                document.WriteTo(output);
            }
            document.Close();
            callback.OnWriteFinished(new PageRange[] { PageRange.AllPages });
        }
    };
};
