// Stand-in for Android (Android.Widget), not Android itself: the widgets of the app's layouts,
// drawn as plain text and images on the stand-in phone's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.StandIn;
using Android.Views;

namespace Android
{
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleSpinnerItem = 0x01090008;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Long = 1 }

    public class Toast
    {
        string text;

        /// <summary>
        /// The duration is ignored here. Show only reports the text at once and puts nothing on the
        /// screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Phone.Report("toast: " + text);
    }

    public class TextView : View
    {
        internal readonly Paint Paint = new Paint { AntiAlias = true, TextSize = 36 };

        public TextView(Context context) : base(context) { }

        public string Text { get; set; } = "";

        internal override string Shown => Text;
        int LineHeight => (int)(Paint.TextSize * 1.3f);

        /// <summary>
        /// Only android:typeface is read from the layout here. The android:text attribute is
        /// ignored, so an inflated TextView starts empty, whereas Android shows that text.
        /// </summary>
        internal override void Apply(Func<string, string> attribute)
        {
            if (attribute("typeface") == "monospace")
            {
                Paint.SetTypeface(Typeface.Monospace);
            }
        }

        /// <summary>The shown text in lines, a line that is too wide broken between words.</summary>
        List<string> Lines(int width)
        {
            List<string> lines = new List<string>();
            foreach (string paragraph in (Shown ?? "").Split('\n'))
            {
                if (Paint.Font.MeasureText(paragraph) <= width)
                {
                    lines.Add(paragraph);
                    continue;
                }
                string line = "";
                foreach (string word in paragraph.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    string longer = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && Paint.Font.MeasureText(longer) > width)
                    {
                        lines.Add(line);
                        longer = word;
                    }
                    line = longer;
                }
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// The height is one line per wrapped line at 1.3 times the text size, plus 8 pixels. For
        /// example, two lines at the fixed size 36 give 2 × 46 + 8 = 100.
        /// </summary>
        internal override int Measure(int width) => Lines(width).Count * LineHeight + 8;

        protected override void OnDraw(Canvas canvas)
        {
            float y = Paint.TextSize;
            foreach (string line in Lines(Width))
            {
                canvas.DrawText(line, 4, y, Paint);
                y += LineHeight;
            }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }

        public virtual bool Checked { get; set; }

        internal override string Shown => (Checked ? "[x] " : "[ ] ") + Text;

        internal virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    /// <summary>Checking one radio button of a RadioGroup unchecks the others.</summary>
    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }

        public override bool Checked
        {
            get => base.Checked;
            set
            {
                base.Checked = value;
                if (value && Parent is RadioGroup)
                {
                    foreach (RadioButton other in Parent.Children.OfType<RadioButton>().Where(b => b != this))
                    {
                        other.Checked = false;
                    }
                }
            }
        }

        internal override void Toggle() => Checked = true;
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
    }

    public class ImageButton : View
    {
        Bitmap image;

        public ImageButton(Context context) : base(context) { }

        internal override string Shown => "(image button)";

        internal override void Apply(Func<string, string> attribute) =>
            image = BitmapFactory.DecodeStream(Resources.OpenRawResource(Phone.IdOf(attribute("src"))));

        internal override int Measure(int width) => image.Height;

        protected override void OnDraw(Canvas canvas) => canvas.DrawBitmap(image, 0, 0, null);
    }

    public interface ISpinnerAdapter
    {
        int Count { get; }
        object GetItem(int position);
    }

    public class ArrayAdapter<T> : ISpinnerAdapter
    {
        readonly T[] items;

        /// <summary>
        /// The item layout id is ignored here, as the spinner draws its own text face and never
        /// inflates that layout.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) { items = objects; }

        public int Count => items.Length;
        public object GetItem(int position) => items[position];
    }

    /// <summary>Shows the selected item of its adapter as a line of text.</summary>
    public class Spinner : View
    {
        readonly TextView face;

        public Spinner(Context context) : base(context) { face = new TextView(context); }

        public ISpinnerAdapter Adapter { get; set; }
        public int SelectedItemPosition { get; private set; }

        /// <summary>
        /// Unlike Android, selecting an item raises no item-selected event here.
        /// </summary>
        public void SetSelection(int position) => SelectedItemPosition = position;

        internal override string Shown => "< " + Adapter?.GetItem(SelectedItemPosition) + " >";

        internal override int Measure(int width)
        {
            face.Text = Shown;
            return face.Measure(width);
        }

        protected override void OnDraw(Canvas canvas)
        {
            face.Text = Shown;
            face.Layout(0, 0, Width, Height);
            face.Draw(canvas);
        }
    }
}
