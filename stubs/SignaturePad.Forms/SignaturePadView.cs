// Stand-in for SignaturePad.Forms.SignaturePadView (a pad that captures a hand-drawn signature).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    /// <summary>
    /// Captures a signature as strokes of points and gives it back as an image drawn with
    /// SkiaSharp.
    /// </summary>
    public class SignaturePadView : View
    {
        #region Fields

        private readonly List<Point[]> _strokes = new List<Point[]>();

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Backs <see cref="StrokeColor"/>.
        /// </summary>
        public static readonly BindableProperty StrokeColorProperty =
            BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SignaturePadView), Color.Black);

        /// <summary>
        /// Backs <see cref="StrokeWidth"/>.
        /// </summary>
        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(SignaturePadView), 2f);

        /// <summary>
        /// Backs <see cref="CaptionText"/>.
        /// </summary>
        public static readonly BindableProperty CaptionTextProperty =
            BindableProperty.Create(nameof(CaptionText), typeof(string), typeof(SignaturePadView), string.Empty);

        /// <summary>
        /// Backs <see cref="SignatureLineColor"/>.
        /// </summary>
        public static readonly BindableProperty SignatureLineColorProperty =
            BindableProperty.Create(nameof(SignatureLineColor), typeof(Color), typeof(SignaturePadView), Color.Gray);

        #endregion

        #region Events

        /// <summary>
        /// Raised when a stroke has been drawn.
        /// </summary>
        public event EventHandler StrokeCompleted;

        /// <summary>
        /// Raised when the pad has been cleared.
        /// </summary>
        public event EventHandler Cleared;

        #endregion

        #region Properties

        /// <summary>
        /// Colour of the strokes.
        /// </summary>
        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        /// <summary>
        /// Width of the strokes.
        /// </summary>
        public float StrokeWidth
        {
            get => (float)GetValue(StrokeWidthProperty);
            set => SetValue(StrokeWidthProperty, value);
        }

        /// <summary>
        /// Text shown under the signature line.
        /// </summary>
        public string CaptionText
        {
            get => (string)GetValue(CaptionTextProperty);
            set => SetValue(CaptionTextProperty, value);
        }

        /// <summary>
        /// Colour of the line the signature is written on.
        /// </summary>
        public Color SignatureLineColor
        {
            get => (Color)GetValue(SignatureLineColorProperty);
            set => SetValue(SignatureLineColorProperty, value);
        }

        /// <summary>
        /// The strokes drawn so far, each as the points the pen passed through.
        /// </summary>
        public IEnumerable<IEnumerable<Point>> Strokes => _strokes;

        /// <summary>
        /// True while nothing has been drawn.
        /// </summary>
        public bool IsBlank => _strokes.Count == 0;

        #endregion

        #region Methods

        /// <summary>
        /// Adds a stroke through the given points, as a pen drawn across the pad, and raises
        /// <see cref="StrokeCompleted"/>. A stroke without points is not added.
        /// </summary>
        public void AddStroke(IEnumerable<Point> points)
        {
            var stroke = points.ToArray();
            if (stroke.Length == 0)
            {
                return;
            }

            _strokes.Add(stroke);
            StrokeCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes every stroke and raises <see cref="Cleared"/>.
        /// </summary>
        public void Clear()
        {
            _strokes.Clear();
            Cleared?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Draws the strokes onto a transparent image and gives it as a stream; null when the pad
        /// is blank. With shouldCrop the image is cut to the strokes plus half a stroke width,
        /// otherwise it spans the pad from its origin. Strokes are drawn at their own scale, so
        /// their aspect ratio is kept either way.
        /// </summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            if (IsBlank)
            {
                return Task.FromResult<Stream>(null);
            }

            var points = _strokes.SelectMany(s => s).ToList();
            var pad = StrokeWidth / 2f;
            var left = shouldCrop ? (float)points.Min(p => p.X) - pad : 0f;
            var top = shouldCrop ? (float)points.Min(p => p.Y) - pad : 0f;
            var right = Math.Max((float)points.Max(p => p.X) + pad, shouldCrop ? 0f : (float)Width);
            var bottom = Math.Max((float)points.Max(p => p.Y) + pad, shouldCrop ? 0f : (float)Height);
            var info = new SKImageInfo(Math.Max(1, (int)Math.Ceiling(right - left)), Math.Max(1, (int)Math.Ceiling(bottom - top)));

            using (var surface = SKSurface.Create(info))
            using (var paint = new SKPaint
            {
                Color = new SKColor((byte)(StrokeColor.R * 255), (byte)(StrokeColor.G * 255), (byte)(StrokeColor.B * 255), (byte)(StrokeColor.A * 255)),
                StrokeWidth = StrokeWidth,
                Style = SKPaintStyle.Stroke,
                StrokeCap = SKStrokeCap.Round,
                StrokeJoin = SKStrokeJoin.Round,
                IsAntialias = true
            })
            {
                surface.Canvas.Clear(SKColors.Transparent);
                surface.Canvas.Translate(-left, -top);
                foreach (var stroke in _strokes)
                {
                    using (var path = new SKPath())
                    {
                        path.MoveTo((float)stroke[0].X, (float)stroke[0].Y);
                        foreach (var point in stroke.Skip(1))
                        {
                            path.LineTo((float)point.X, (float)point.Y);
                        }

                        // A single point is drawn as a dot.
                        if (stroke.Length == 1)
                        {
                            path.LineTo((float)stroke[0].X, (float)stroke[0].Y);
                        }

                        surface.Canvas.DrawPath(path, paint);
                    }
                }

                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return Task.FromResult<Stream>(new MemoryStream(data.ToArray()));
                }
            }
        }

        #endregion
    }
}
