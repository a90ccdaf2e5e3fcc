// Stand-in for Android (Android.Views), not Android itself: views are laid out top to bottom by
// the stand-in phone and drawn on its Skia screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.StandIn;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { Fullscreen = 0x400, ForceNotFullscreen = 0x800 }

    public enum StatusBarVisibility { }

    [Flags]
    public enum SystemUiFlags { LowProfile = 1 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2 }

    public class Window
    {
        internal WindowManagerFlags Flags;

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }

    public class MotionEvent
    {
        readonly float x, y;

        internal MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            this.x = x;
            this.y = y;
        }

        public MotionEventActions Action { get; }
        public float RawX => x;
        public float GetX() => x;
        public float GetY() => y;
    }

    public class View
    {
        internal ViewGroup Parent;

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public int Id { get; set; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public bool Focusable { get; set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;

        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler Click;

        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            OnLayout();
        }

        protected virtual void OnDraw(Canvas canvas) { }
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        public void Invalidate() => Phone.Invalidate();
        public void PostInvalidate() => Phone.Invalidate();

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        internal virtual void OnLayout() { }
        /// <summary>The height the view takes at the given width.</summary>
        internal virtual int Measure(int width) => 0;
        internal virtual View Find(int id) => Id == id ? this : null;
        internal virtual void Apply(Func<string, string> attribute) { }
        /// <summary>What the view shows as text, for the phone's "show".</summary>
        internal virtual string Shown => null;

        /// <summary>A touch, at a point in this view's coordinates.</summary>
        internal virtual void DispatchTouch(MotionEvent e)
        {
            if (Touch != null)
            {
                // Once any Touch handler is attached, no click ever follows here, even if the
                // handler sets Handled to false. In Android, an unhandled touch still reaches the
                // view's own click handling.
                Touch(this, new TouchEventArgs(true, e));
            }
            else if (e.Action == MotionEventActions.Up)
            {
                PerformClick();
            }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();
        internal bool Horizontal;

        public ViewGroup(Context context) : base(context) { }

        public void AddView(View child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        internal override void Apply(Func<string, string> attribute) => Horizontal = attribute("orientation") == "horizontal";

        internal override int Measure(int width) => Children.Count == 0 ? 0 :
            Horizontal ? Children.Max(c => c.Measure(width / Children.Count)) : Children.Sum(c => c.Measure(width));

        internal override void OnLayout()
        {
            int at = 0;
            foreach (View child in Children)
            {
                if (Horizontal)
                {
                    // Each child gets an equal share of the width, and layout_width and
                    // layout_weight are not read, unlike Android's LinearLayout, which sizes
                    // children by their layout parameters.
                    int width = Width / Children.Count;
                    child.Layout(at, 0, at + width, child.Measure(width));
                    at += width;
                }
                else
                {
                    int height = child.Measure(Width);
                    child.Layout(0, at, Width, at + height);
                    at += height;
                }
            }
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);
            foreach (View child in Children)
            {
                canvas.Sk.Save();
                canvas.Sk.Translate(child.Left, child.Top);
                child.Draw(canvas);
                canvas.Sk.Restore();
            }
        }

        internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

        internal override void DispatchTouch(MotionEvent e)
        {
            float x = e.GetX(), y = e.GetY();
            // The first child under the point gets the touch, and a miss is dropped without
            // reaching the group's own Touch handler. Android tries children from the last drawn
            // to the first, then falls back to the group itself.
            View child = Children.FirstOrDefault(c => x >= c.Left && x < c.Right && y >= c.Top && y < c.Bottom);
            // Only Down and Up events are ever sent by the phone, so Move never arrives here.
            child?.DispatchTouch(new MotionEvent(e.Action, x - child.Left, y - child.Top));
        }
    }
}
