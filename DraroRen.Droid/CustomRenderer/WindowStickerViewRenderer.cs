/*
 * Turns the native view behind a WindowStickerView into a one-page PDF named after the element's
 * vin, then either offers it to other apps or opens it in a PDF viewer. OnElementChanged moves the
 * share and print handlers from any old element to the new one and stores the new one in
 * stickerView, so that element must be attached before either handler can run. Both handlers
 * follow the same path: draw the view group into a bitmap, round-trip it through PNG into a
 * mutable bitmap, and draw that on a PDF page of the same size. They then write the PDF under the
 * app's "WS" external files folder and start an intent through the MainActivity held in con. Share
 * and print write the same file, so each run replaces the previous one for that vin.
 */
using System;
using System.IO;
using System.Linq;
using Android.Graphics.Pdf;
using Android.App;
using Android.Webkit;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Graphics;
using AndroidX.Core.Content;
using Xamarin.Forms;
using DraroRen.CustomRenderer;
using Xamarin.Forms.Platform.Android;
using DraroRen.Droid.CustomRenderer;

[assembly: ExportRenderer(typeof(WindowStickerView), typeof(WindowStickerViewRenderer))]
namespace DraroRen.Droid.CustomRenderer
{
    public class WindowStickerViewRenderer : ViewRenderer<WindowStickerView, Android.Views.View>
    {
        /// <summary>
        /// The renderer's context. It names the package for the FileProvider authority, and both
        /// handlers cast it to MainActivity to start their intent.
        /// </summary>
        Context con;
        /// <summary>
        /// The element attached most recently; both handlers read its vin for the file name and,
        /// when sharing, the message text.
        /// </summary>
        WindowStickerView stickerView;
        public WindowStickerViewRenderer(Context context) : base(context)
        {
            con = context;

        }

        /// <summary>
        /// A delegate keeps a reference to its target, so the handlers are taken off a replaced
        /// element before going onto the new one; otherwise the old element could still trigger
        /// exports from this renderer.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<WindowStickerView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                e.OldElement.OnShareBitmap -= NewElement_OnShareBitmap;
                e.OldElement.OnPrintBitmap -= NewElement_OnPrintBitmap;
            }
            if (e.NewElement != null)
            {
                stickerView = e.NewElement;
                e.NewElement.OnShareBitmap += NewElement_OnShareBitmap;
                e.NewElement.OnPrintBitmap += NewElement_OnPrintBitmap;

            }
        }

        void NewElement_OnShareBitmap(object sender, EventArgs e)
        {

            // Before the native view group exists there is nothing to draw, so the handler does
            // nothing.
            if (ViewGroup != null)
            {
                // The size comes from the first child while the whole view group is drawn. A 1080
                // x 1920 child gives a 1080 x 1920 bitmap and a page of the same size, so the
                // bitmap fills the page one pixel per page unit. A child with zero width or height
                // makes CreateBitmap throw.
                var content = ViewGroup.GetChildAt(0);
                int Width = content.Width;
                int Height = content.Height;
                Bitmap bitmap = Bitmap.CreateBitmap(Width,
                          Height, Bitmap.Config.Argb8888);
                Canvas canvas = new Canvas(bitmap);

                // Renders the view group's current on-screen state into the bitmap through the
                // canvas.
                ViewGroup.Draw(canvas);

                using (MemoryStream stream = new MemoryStream())
                {


                    // PNG is lossless, so the quality argument of 0 has no effect on the result.
                    bitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);

                    PdfDocument document = new PdfDocument();

                    PdfDocument.PageInfo pageInfo = new PdfDocument.PageInfo.Builder(Width, Height, 1).Create();
                    PdfDocument.Page page = document.StartPage(pageInfo);

                    BitmapFactory.Options options = new BitmapFactory.Options();
                    options.InMutable = true;

                    // Decoding the PNG bytes yields a new bitmap; InMutable asks for one whose
                    // pixels can be changed.
                    Bitmap resizedBitmap = BitmapFactory.DecodeByteArray(stream.ToArray(), 0, stream.ToArray().Length, options);

                    page.Canvas.DrawBitmap(resizedBitmap, 0, 0, null);

                    // The page has to be finished before the document is written to the file.
                    document.FinishPage(page);

                    Java.IO.File stickerFolder = Android.App.Application.Context.GetExternalFilesDir("WS");
                    // File.Exists is false for a folder, so this branch runs even when the folder
                    // is present; Directory.CreateDirectory does nothing for a folder that already
                    // exists.
                    if (!File.Exists(stickerFolder.Path))
                    {
                        Directory.CreateDirectory(stickerFolder.Path);
                    }

                    // For a vin of "ABC123" this gives <folder>/ABC123.pdf. FileMode.Create below
                    // overwrites any earlier file with that name.
                    var filepath = (stickerFolder.Path + "/" + stickerView.vin + ".pdf");
                    using (var filePathStream = new FileStream(filepath, FileMode.Create))
                    {
                        document.WriteTo(filePathStream);
                        filePathStream.Flush();
                    }
                    document.Close();
                    Intent intent = new Intent(Intent.ActionSend);
                    // GetUriForFile turns the file into a content URI under the authority
                    // "<package>.fileprovider". A provider must be registered under exactly that
                    // authority and must cover the "WS" folder.
                    Android.Net.Uri uri = FileProvider.GetUriForFile(con, con.PackageName + ".fileprovider", new Java.IO.File(filepath));
                    intent.PutExtra(Intent.ExtraText, ("Window Sticker for VIN " + stickerView.vin + " - Mobile Inventory Search Tracker"));
                    intent.SetType("application/pdf");
                    intent.PutExtra(Intent.ExtraStream, uri);
                    // Lets whichever app the user picks read the content URI passed in
                    // ExtraStream.
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    MainActivity main = con as MainActivity;
                    main.StartActivity(Intent.CreateChooser(intent, "Sharing"));
                }
            }
        }

        /// <summary>
        /// Builds the same PDF as the share handler, then opens it with ActionView instead of
        /// offering it through a chooser.
        /// </summary>
        void NewElement_OnPrintBitmap(object sender, EventArgs e)
        {
            if (ViewGroup != null)
            {
                var content = ViewGroup.GetChildAt(0);
                int Width = content.Width;
                int Height = content.Height;
                Bitmap bitmap = Bitmap.CreateBitmap(Width,
                          Height, Bitmap.Config.Argb8888);
                Canvas canvas = new Canvas(bitmap);

                ViewGroup.Draw(canvas);

                using (MemoryStream stream = new MemoryStream())
                {

                    bitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);

                    PdfDocument document = new PdfDocument();

                    PdfDocument.PageInfo pageInfo = new PdfDocument.PageInfo.Builder(Width, Height, 1).Create();
                    PdfDocument.Page page = document.StartPage(pageInfo);

                    BitmapFactory.Options options = new BitmapFactory.Options();
                    options.InMutable = true;

                    Bitmap resizedBitmap = BitmapFactory.DecodeByteArray(stream.ToArray(), 0, stream.ToArray().Length, options);

                    page.Canvas.DrawBitmap(resizedBitmap, 0, 0, null);

                    document.FinishPage(page);

                    Java.IO.File stickerFolder = Android.App.Application.Context.GetExternalFilesDir("WS");
                    if (!File.Exists(stickerFolder.Path))
                    {
                        Directory.CreateDirectory(stickerFolder.Path);
                    }

                    var filepath = (stickerFolder.Path + "/" + stickerView.vin + ".pdf");
                    using (var filePathStream = new FileStream(filepath, FileMode.Create))
                    {
                        document.WriteTo(filePathStream);
                        filePathStream.Flush();
                    }
                    document.Close();

                    string type = "application/pdf";

                    Intent intent = new Intent(Intent.ActionView);

                    // NoHistory keeps the viewer out of the back stack once the user leaves it,
                    // and NewTask starts it in a task of its own.
                    intent.SetFlags(ActivityFlags.NoHistory | ActivityFlags.NewTask);
                    // Data and type are set in one call because on an Intent, SetData clears the
                    // type and SetType clears the data.
                    intent.SetDataAndType(FileProvider.GetUriForFile(con, con.PackageName + ".fileprovider", new Java.IO.File(filepath)), type);
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                    MainActivity main = con as MainActivity;
                    main.StartActivity(intent);

                }
            }

        }
    }
}
