// Stand-in for Android (Android.Print, Android.Print.Pdf, the print service's file, Java.IO and
// Android.Runtime's stream), not Android itself: the one printer is "Save as PDF", which runs
// the app's PrintDocumentAdapter and writes its PDF into the phone's data folder.
using System;
using System.IO;
using Android.Content;
using Android.Graphics.Pdf;
using Android.OS;
using Android.StandIn;

namespace Android.Print
{
    public enum PrintContentType { Document = 0 }

    /// <summary>The page: A4, in thousandths of an inch.</summary>
    public class PrintAttributes
    {
        internal int WidthMils = 8268, HeightMils = 11693;
    }

    public class PageRange
    {
        /// <summary>
        /// Both bounds are ignored here and nothing is checked, unlike Android, where a PageRange
        /// keeps its start and end and a negative or reversed range throws.
        /// </summary>
        public PageRange(int start, int end) { }

        public static PageRange AllPages { get; } = new PageRange(0, int.MaxValue);
    }

    public class PrintDocumentInfo
    {
        public class Builder
        {
            /// <summary>
            /// The name, content type and page count are ignored, so the built info carries none of
            /// them. Android's Builder rejects an empty name.
            /// </summary>
            public Builder(string name) { }

            public Builder SetContentType(PrintContentType type) => this;
            public Builder SetPageCount(int pageCount) => this;
            public PrintDocumentInfo Build() => new PrintDocumentInfo();
        }
    }

    public abstract class PrintDocumentAdapter
    {
        public virtual void OnStart() { }
        public abstract void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras);
        public abstract void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback);
        public virtual void OnFinish() { }

        public class LayoutResultCallback
        {
            internal Action Finished;

            /// <summary>
            /// Both the info and the changed flag are ignored here. Finishing the layout always
            /// leads to one write of all pages, whatever the adapter reports.
            /// </summary>
            public virtual void OnLayoutFinished(PrintDocumentInfo info, bool changed) => Finished();
        }

        public class WriteResultCallback
        {
            internal Action Finished;

            /// <summary>
            /// The written pages are ignored. Finishing the write only closes the file and reports
            /// it.
            /// </summary>
            public virtual void OnWriteFinished(PageRange[] pages) => Finished();
        }
    }

    public class PrintJob { }

    public class PrintManager
    {
        /// <summary>
        /// Prints to "Save as PDF": after the call returns, the adapter lays the document out and
        /// writes it into the data folder, in a file named after the job.
        /// </summary>
        public PrintJob Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes)
        {
            // Android's Save as PDF lets the user choose where the file goes. Here it always lands
            // in the phone's data folder, named after the job, and a file of the same name is
            // overwritten.
            string path = Path.Combine(Phone.DataDir, printJobName + ".pdf");
            Phone.Post(() =>
            {
                documentAdapter.OnStart();
                // The cancellation signal is never cancelled, so an adapter's cancel path never
                // runs here.
                documentAdapter.OnLayout(null, attributes ?? new PrintAttributes(), new CancellationSignal(),
                    new PrintDocumentAdapter.LayoutResultCallback { Finished = () => Phone.Post(Write) }, null);
            });
            return new PrintJob();

            void Write()
            {
                ParcelFileDescriptor file = new ParcelFileDescriptor(path);
                documentAdapter.OnWrite(new[] { PageRange.AllPages }, file, new CancellationSignal(), new PrintDocumentAdapter.WriteResultCallback
                {
                    Finished = () =>
                    {
                        file.Close();
                        Phone.Report("printed: " + path);
                        documentAdapter.OnFinish();
                    }
                });
            }
        }
    }
}

namespace Android.Print.Pdf
{
    public class PrintedPdfDocument : PdfDocument
    {
        readonly PageInfo page;

        public PrintedPdfDocument(Context context, PrintAttributes attributes)
        {
            page = new PageInfo { PageWidth = attributes.WidthMils * 72 / 1000, PageHeight = attributes.HeightMils * 72 / 1000 };
        }

        public Page StartPage(int pageNumber) => Start(page);
    }
}

namespace Android.OS
{
    public class CancellationSignal { }

    public class ParcelFileDescriptor
    {
        internal ParcelFileDescriptor(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            FileDescriptor = new Java.IO.FileDescriptor { Stream = File.Create(path) };
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }

        public void Close() => FileDescriptor.Stream.Dispose();
    }
}

namespace Java.IO
{
    public class FileDescriptor
    {
        internal Stream Stream;
    }

    public abstract class OutputStream
    {
        internal Stream Target;
    }

    public class FileOutputStream : OutputStream
    {
        public FileOutputStream(FileDescriptor fd) { Target = fd.Stream; }
    }
}

namespace Android.Runtime
{
    /// <summary>A .NET stream that writes to a Java output stream.</summary>
    public class OutputStreamInvoker : Stream
    {
        readonly Java.IO.OutputStream output;

        public OutputStreamInvoker(Java.IO.OutputStream stream) { output = stream; }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() => output.Target.Flush();
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => output.Target.Write(buffer, offset, count);
    }
}
