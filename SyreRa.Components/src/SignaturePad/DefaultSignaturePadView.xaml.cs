/*
 * Wraps a signature pad and a Skia canvas and reports what the user does through two optional
 * bindable commands. The canvas paint handler draws a dashed gray frame around the pad. Each
 * completed stroke exports the whole signature as PNG and passes it to FinishedSignatureCommand as
 * a Base64 string. Clearing the pad runs ClearedSignatureCommand with no parameter. Neither
 * command runs when it is unset or when CanExecute returns false.
 */
using System;
using System.IO;
using System.Windows.Input;
using SignaturePad.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.SignaturePad
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultSignaturePadView : ContentView
    {
        private SKCanvas _skCanvas;
        private SKSurface _skSurface;
        
        /// <summary>
        /// Registered without a default value, so the command is null until a binding or caller
        /// sets it.
        /// </summary>
        public static readonly BindableProperty FinishedSignatureCommandProperty = BindableProperty.Create(
            nameof(FinishedSignatureCommand), typeof(ICommand),
            typeof(DefaultSignaturePadView));

        public ICommand FinishedSignatureCommand
        {
            get => (ICommand)GetValue(FinishedSignatureCommandProperty);
            set => SetValue(FinishedSignatureCommandProperty, value);
        }

        public static readonly BindableProperty ClearedSignatureCommandProperty = BindableProperty.Create(
            nameof(ClearedSignatureCommand), typeof(ICommand),
            typeof(DefaultSignaturePadView));

        public ICommand ClearedSignatureCommand
        {
            get => (ICommand)GetValue(ClearedSignatureCommandProperty);
            set => SetValue(ClearedSignatureCommandProperty, value);
        }

        public DefaultSignaturePadView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Coordinates come from args.Info in surface pixels, and three frame lines sit 20 px
        /// inside the edges; e.g. a 300×200 surface gives the left line at x=20 from y=20 to 180,
        /// the right at x=280, the bottom at y=180 from x=20 to 280, and the top at y=0 from x=20
        /// to 280.
        /// </summary>
        void CanvasView_OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            try
            {
                skCanvasView.InvalidateSurface();
                var imageInfo = args.Info; 
                // Both fields are overwritten on every paint pass.
                _skSurface = args.Surface; 
                _skCanvas = _skSurface.Canvas;
                
                _skCanvas.Clear();
                
                // If the hex string does not parse, the paint falls back to LightGray.
                var parsedResult = SKColor.TryParse("E8E8E8", out var color);
                // The dash pattern is 20 on and 20 off; the phase of 40 equals one full period, so
                // the dashes start as with phase 0.
                var skPaint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = parsedResult ? color : SKColors.LightGray,
                    StrokeWidth = 2,
                    PathEffect = SKPathEffect.CreateDash(new float[] { 20, 20 }, 40)
                };

                _skCanvas.DrawLine(20, 20, 20, imageInfo.Height - 20, skPaint);
                _skCanvas.DrawLine(imageInfo.Width - 20, 20, imageInfo.Width - 20, imageInfo.Height - 20, skPaint);
                _skCanvas.DrawLine(20, imageInfo.Height - 20, imageInfo.Width - 20, imageInfo.Height - 20, skPaint);
                _skCanvas.DrawLine(20, 0, imageInfo.Width - 20, 0, skPaint);
            }
            catch (Exception)
            {
                // Ignored
            }
        }

        void SignaturePadView_OnStrokeCompleted(object sender, EventArgs e)
        {
            // The export runs on a thread-pool thread, so the command's Execute is also called
            // from there, not from the UI thread.
            System.Threading.Tasks.Task.Run(async () =>
            {
                using (var signatureImageStream = await signaturePadView.GetImageStreamAsync(SignatureImageFormat.Png, true, true))
                using (var memoryStream = new MemoryStream())
                {
                    // Copying into a MemoryStream lets ToArray return every byte of the PNG for
                    // Base64 encoding.
                    signatureImageStream.CopyTo(memoryStream);
                    var byteArray = memoryStream.ToArray();
                    var encodedBase64String = Convert.ToBase64String(byteArray);
                    if (FinishedSignatureCommand != null && FinishedSignatureCommand.CanExecute(encodedBase64String))
                    {
                        FinishedSignatureCommand.Execute(encodedBase64String);
                    }
                }
            });
        }
        
        void SignaturePadView_OnCleared(object sender, EventArgs e)
        {
            // The command gets null as its parameter in both CanExecute and Execute.
            if (ClearedSignatureCommand != null && ClearedSignatureCommand.CanExecute(null))
            {
                ClearedSignatureCommand.Execute(null);
            }
        }
    }
}
