// Stand-in for SignaturePad (Xamarin.Controls): the canvas collects strokes from touch events
// (down, moves, up make one stroke and raise StrokeCompleted); its image is a blank PNG, as
// nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Xamarin.Controls
{
    public enum SignatureImageFormat
    {
        Png,
    }

    public class SignaturePadCanvasView : View
    {
        readonly List<List<(float X, float Y)>> strokes = new List<List<(float, float)>>();
        List<(float X, float Y)> current;
        public SignaturePadCanvasView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool IsBlank => strokes.Count == 0;

        public event EventHandler StrokeCompleted;
        public event EventHandler Cleared;

        public void Clear()
        {
            strokes.Clear();
            Cleared?.Invoke(this, EventArgs.Empty);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    current = new List<(float, float)> { (e.GetX(), e.GetY()) };
                    return true;
                case MotionEventActions.Move:
                    current?.Add((e.GetX(), e.GetY()));
                    return true;
                case MotionEventActions.Up when current != null:
                    current.Add((e.GetX(), e.GetY()));
                    strokes.Add(current);
                    current = null;
                    StrokeCompleted?.Invoke(this, EventArgs.Empty);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Both arguments are ignored and the result is always a 1x1 empty bitmap, where the
        /// library draws the collected strokes into the image.
        /// </summary>
        public Bitmap GetImage(bool shouldCrop, bool keepAspectRatio) => Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);

        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format) => Task.FromResult<Stream>(new MemoryStream(Bitmap.BlankPng));
    }
}
