/*
 * Shows a printable summary of the current game and hands it to the Android print service. On
 * creation it reads the undo list and board state held by MainActivity. It fills the layout with
 * the head undo entry, the move sequence, the remaining occupied cells, a text picture of the
 * board, the app version and the current time. The print button passes the filled layout to the
 * print adapter, and the cancel button closes the screen. When the undo list is empty, only a
 * message is shown and no layout is set.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Print;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace ZenreZo.Droid
{
    [Activity(Label = "Print")]
    public class Print : Activity
    {
        /// <summary>
        /// Timestamp text shown in the layout; it stays null if formatting the time throws.
        /// </summary>
        public string date;

        /// <summary>
        /// Reads the version name from the installed package info and puts a fixed label in front
        /// of it; returns an empty string when the package has no version name.
        /// </summary>
        public string MyVersion
        {
            get
            {
                string result = "";
                Context context = this.ApplicationContext;
                var version = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
                if (version != null)
                {
                    result = "Peg-Solitaire version: " + version;
                }
                return result;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // With no recorded moves there is nothing to print, so the activity shows only the
            // localized notice.
            if (MainActivity._undo.Docount() == 0)
            {
                Toast.MakeText(this.ApplicationContext, PegSolnls.GetString(43, PegSolnls.curLanguage), Android.Widget.ToastLength.Long).Show();
            }
            else
            {
                SetContentView(Resource.Layout.PRT);
                Window.AddFlags(WindowManagerFlags.Fullscreen);
                Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

                this.Title = PegSolnls.GetString(0, PegSolnls.curLanguage);
                ImageButton printButton = FindViewById<ImageButton>(Resource.Id.printButton);
                ImageButton cancelButton = FindViewById<ImageButton>(Resource.Id.cancelButton);
                printButton.Click += PrintButtonClicked;
                cancelButton.Click += CancelButtonClicked;

                // Display the last move in the print window...
                if (MainActivity._undo.Docount() > 0)
                {
                    // Take followed by Insert at index 0 reads the head node and leaves the list
                    // order as it was.
                    Move lastmove = MainActivity._undo.Take(0);
                    MainActivity._undo.Insert(0, lastmove);
                    if (lastmove != null)
                    {
                        FindViewById<TextView>(Resource.Id.LastMove).Text =
                            String.Format(PegSolnls.GetString(42, PegSolnls.curLanguage), Ord2Loc(lastmove.from));
                        FindViewById<TextView>(Resource.Id.moves).Text =
                            String.Format(PegSolnls.GetString(44, PegSolnls.curLanguage));
                        FindViewById<TextView>(Resource.Id.movesList).Text = GetSequence();
                        FindViewById<TextView>(Resource.Id.pegsLeft).Text =
                            String.Format(PegSolnls.GetString(45, PegSolnls.curLanguage));
                        FindViewById<TextView>(Resource.Id.pegsLeftList).Text = GetRemainings();
                        FindViewById<TextView>(Resource.Id.moveNumber).Text =
                            String.Format(PegSolnls.GetString(MainActivity.set.english ? 33 : 38, PegSolnls.curLanguage));
                        // The seven lines draw a 7x7 board stored row by row, with ordinal = 7*row
                        // + column, so l1 reads ordinals 2-4 of row 0 and l4 reads the middle row
                        // 21-27. A cell value above -1 prints O, and any other value prints a dot.
                        FindViewById<TextView>(Resource.Id.l1).Text =
                            string.Format("    {0} {1} {2}    ", MainActivity.emptyList[2] > -1 ? 'O' : '.', MainActivity.emptyList[3] > -1 ? 'O' : '.', MainActivity.emptyList[4] > -1 ? 'O' : '.');
                        // When set.english is true, ordinals 8, 12, 36 and 40 print a blank
                        // instead of a dot, so those four cells drop out of the picture.
                        FindViewById<TextView>(Resource.Id.l2).Text =
                            string.Format("  {0} {1} {2} {3} {4}  ", MainActivity.emptyList[8] > -1 ? 'O' : MainActivity.set.english ? ' ' : '.'
                                , MainActivity.emptyList[9] > -1 ? 'O' : '.', MainActivity.emptyList[10] > -1 ? 'O' : '.', MainActivity.emptyList[11] > -1 ? 'O' : '.',
                                MainActivity.emptyList[12] > -1 ? 'O' : MainActivity.set.english ? ' ' : '.');
                        FindViewById<TextView>(Resource.Id.l3).Text =
                            string.Format("{0} {1} {2} {3} {4} {5} {6}"
                                , MainActivity.emptyList[14] > -1 ? 'O' : '.', MainActivity.emptyList[15] > -1 ? 'O' : '.', MainActivity.emptyList[16] > -1 ? 'O' : '.', MainActivity.emptyList[17] > -1 ? 'O' : '.',
                                MainActivity.emptyList[18] > -1 ? 'O' : '.', MainActivity.emptyList[19] > -1 ? 'O' : '.', MainActivity.emptyList[20] > -1 ? 'O' : '.');
                        FindViewById<TextView>(Resource.Id.l4).Text =
                            string.Format("{0} {1} {2} {3} {4} {5} {6}"
                                , MainActivity.emptyList[21] > -1 ? 'O' : '.', MainActivity.emptyList[22] > -1 ? 'O' : '.', MainActivity.emptyList[23] > -1 ? 'O' : '.', MainActivity.emptyList[24] > -1 ? 'O' : '.',
                                MainActivity.emptyList[25] > -1 ? 'O' : '.', MainActivity.emptyList[26] > -1 ? 'O' : '.', MainActivity.emptyList[27] > -1 ? 'O' : '.');
                        FindViewById<TextView>(Resource.Id.l5).Text =
                            string.Format("{0} {1} {2} {3} {4} {5} {6}"
                                , MainActivity.emptyList[28] > -1 ? 'O' : '.', MainActivity.emptyList[29] > -1 ? 'O' : '.', MainActivity.emptyList[30] > -1 ? 'O' : '.', MainActivity.emptyList[31] > -1 ? 'O' : '.',
                                MainActivity.emptyList[32] > -1 ? 'O' : '.', MainActivity.emptyList[33] > -1 ? 'O' : '.', MainActivity.emptyList[34] > -1 ? 'O' : '.');
                        FindViewById<TextView>(Resource.Id.l6).Text =
                            string.Format("  {0} {1} {2} {3} {4}  ", MainActivity.emptyList[36] > -1 ? 'O' : MainActivity.set.english ? ' ' : '.'
                                , MainActivity.emptyList[37] > -1 ? 'O' : '.', MainActivity.emptyList[38] > -1 ? 'O' : '.', MainActivity.emptyList[39] > -1 ? 'O' : '.',
                            MainActivity.emptyList[40] > -1 ? 'O' : MainActivity.set.english ? ' ' : '.');
                        FindViewById<TextView>(Resource.Id.l7).Text =
                            string.Format("    {0} {1} {2}    ",
                                MainActivity.emptyList[44] > -1 ? 'O' : '.', MainActivity.emptyList[45] > -1 ? 'O' : '.', MainActivity.emptyList[46] > -1 ? 'O' : '.');
                        FindViewById<TextView>(Resource.Id.Version).Text = MyVersion;

                        // Any exception while formatting or showing the time is swallowed, so the
                        // rest of the screen still appears.
                        try
                        {
                            date = DateTime.Now.ToString("yyyy-MM-dd  HH:mm:ss");
                            FindViewById<TextView>(Resource.Id.captionShopping).Text = date;
                        }
                        catch (Exception) { }

                        FindViewById<TextView>(Resource.Id.captionDateTime).Text = String.Format(PegSolnls.GetString(215, PegSolnls.curLanguage));
                    }
                }
            }
        }

        private void CancelButtonClicked(object sender, EventArgs e)
        {
            this.Finish();    // the usual method here is the same as the Android Back button
        }

        /// <summary>
        /// Builds three characters per entry: the from location, the to location and a space. The
        /// buffer holds Count*3 characters, but the loop starts at index 1, so the head entry is
        /// left out and the last three slots stay blank. For example, with 4 entries 12 characters
        /// are allocated and 9 are written.
        /// </summary>
        private string GetSequence()
        {
            int Count = MainActivity._undo.Docount();
            int max = Count * 3;
            char[] list = new char[max];
            int slot, index;

            for (slot = 0; slot < max; slot++)
            {
                list[slot] = ' ';
            }

            slot = 0;
            for (index = 1; index < Count; index++)
            {
                // Take followed by Insert at the same index reads the node at index and leaves the list
                // order unchanged.
                Move u = MainActivity._undo.Take(index);
                MainActivity._undo.Insert(index, u);
                list[slot++] = Ord2Loc(u.from);
                list[slot++] = Ord2Loc(u.to);
                list[slot++] = ' ';
            }
            return new string(list);
        }

        /// <summary>
        /// Lists the location of every cell whose value is neither -1 nor -2, each followed by a
        /// space. At most 49 cells write 2 characters each, 98 in all, so the 99-character buffer
        /// is never overrun and unused slots stay blank.
        /// </summary>
        private string GetRemainings()
        {
            int status;
            int size = 99;
            char[] list = new char[size];
            int cell, slot;

            for (slot = 0; slot < size; slot++)
            {
                list[slot] = ' ';
            }

            slot = 0;

            for (cell = 0; cell < 49; cell++)
            {
                status = MainActivity.emptyList[cell];
                if ((status != (-2)) && (status != (-1)))                   // Game board position is used
                {
                    list[slot++] = Ord2Loc(cell);
                    list[slot++] = ' ';
                }
            }
            return new string(list);
        }
        /// <summary>
        /// Maps a cell ordinal from 0 to 48 to a one-character location label, with a blank for
        /// ordinals outside the playing area; an ordinal outside 0..48 throws
        /// IndexOutOfRangeException.
        /// </summary>
        private char Ord2Loc(int loc)
        {
            char[] map = {
                ' ', ' ', 'a', 'b', 'c', ' ', ' ',              /* 0-6 */
                ' ', 'y', 'd', 'e', 'f', 'z', ' ',              /* 7-13 */
                'g', 'h', 'i', 'j', 'k', 'l', 'm',              /* 14-20 */

                'n', 'o', 'p', 'x', 'P', 'O', 'N',              /* 21-27 */

                'M', 'L', 'K', 'J', 'I', 'H', 'G',              /* 28-34 */
                ' ', 'Z', 'F', 'E', 'D', 'Y', ' ',              /* 35-41 */
                ' ', ' ', 'C', 'B', 'A', ' ', ' ',              /* 42-48 */
            };

            return map[loc];
        }


        void PrintButtonClicked(object sender, EventArgs eventArgs)
        {
            // Names the job after the app_name resource and passes no preset print attributes, so
            // the print service starts from its own defaults.
            Context context = BaseContext;

            String documentname = context.GetString(Resource.String.app_name) + " Document";

            //Start printing..

            PrintManager printManager = (PrintManager)context.GetSystemService(Context.PrintService);
            // svPrint is the container that OnCreate filled; the adapter receives this view
            // together with the context.
            LinearLayout WindowToPrint = FindViewById<LinearLayout>(Resource.Id.svPrint);
            MyPrintDocumentAdapter myPrintDocumentAdapter = new MyPrintDocumentAdapter(context, WindowToPrint);

            printManager.Print(documentname, myPrintDocumentAdapter, null);
        }
    }

}
