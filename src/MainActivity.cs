/*
 * Runs a peg solitaire game on a 7x7 grid whose cells are numbered row * 7 + column; the activity
 * loads saved settings and the language, then creates a single drawing view. All game state sits
 * in static fields: myBoard holds each peg by the ordinal of its starting hole, emptyList maps
 * each hole back to the peg in it, and the undo and redo lists hold played moves. GetPos turns a
 * touch into a cell; cells off the board act as buttons, and board cells go through TileClick,
 * which parks the first peg and then selects and performs jumps via FindPos and PegJump. Moves
 * animate asynchronously through Move_Tile, which only sets a flyPoint and invalidates, while the
 * shared busy flag makes peg taps, undo, redo and restart drop input until a sequence ends. OnDraw
 * recomputes the layout from the display size on every frame and also assigns pegs, colours and
 * parking slots on its first pass, so GetPos and SetPos depend on a prior draw.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Android.Content;
using Android.Util;
using System.Globalization;
using System.Threading.Tasks;

namespace ZenreZo.Droid
{
    /// <summary>
    /// MainLauncher is false, so the launcher does not open this screen directly; it is locked to
    /// portrait, though OnDraw still handles a wide display by centring the board horizontally.
    /// </summary>
    [Activity(Label = "Peg Solitaire", Icon = "@mipmap/ic_launcher", Theme = "@style/Theme.AppCompat.Light", MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// A peg is drawn at 1/9 of the board side inside a cell of 1/7, leaving a margin that
        /// SetPos centres it in; the same divisor sizes the button row height and the board's
        /// height limit in OnDraw.
        /// </summary>
        const int divisor = 9;
        /// <summary>
        /// Shadow source image, decoded in CreateBitmaps and scaled per view into sBitmap.
        /// </summary>
        static Bitmap shad;

        /// <summary>
        /// Pixel size of one peg, recomputed by every OnDraw; after that method it always equals
        /// displayWidth / divisor in both layout branches.
        /// </summary>
        public static int pegWidth;
        
        /// <summary>
        /// History of played moves with the newest at the end: Doundo takes from the end, PegJump,
        /// TileClick and Doredo append, and Restart empties it once the board is full again.
        /// </summary>
        public static BList _undo = new BList();
        /// <summary>
        /// Moves undone and not yet replayed, newest undo at index 0; any fresh jump in PegJump
        /// empties it.
        /// </summary>
        public static readonly BList _redo = new BList();

        /// <summary>
        /// Status line drawn under the board; OnDraw reassigns it on every frame from firstPeg and
        /// pos.count, so a value set elsewhere shows only until the next redraw.
        /// </summary>
        public static string aText;

        /// <summary>
        /// Set by Move_Tile for the length of its frame loop; when two animations overlap, the
        /// first one to finish clears it.
        /// </summary>
        public static bool moving = false;
        /// <summary>
        /// True until the opening peg has been removed; while true, tapping a peg parks it instead
        /// of selecting it for a jump.
        /// </summary>
        public static bool firstPeg = true;

        /// <summary>
        /// _viewX and _viewY hold the last touch-down point; both Touched and OnTouch write _viewX.
        /// </summary>
        public static View myView;
        public static float _viewX;
        public static float _viewY;
        /// <summary>
        /// Button visibility flags read by OnDraw; a hidden button is not drawn, while Touched
        /// calls the handler for its cell without checking these flags.
        /// </summary>
        public static bool undoOn = false;
        public static bool redoOn = false;
        static bool restartOn = true;
        static bool menuOn = true;

        /// <summary>
        /// When true, the next OnDraw rebuilds peg bitmaps that are null without resetting their
        /// position, parking slot or emptyList entry, then clears the flag.
        /// </summary>
        public static bool ballsChanged = false;
        /// <summary>
        /// Chosen in OnDraw: false puts the buttons in row 7 under the board (cells 49 to 55), true
        /// puts them in the off-board corner cells 0, 1, 5, 6, 42 and 48.
        /// </summary>
        static bool moveButtons = false;

        /// <summary>
        /// One bitmap per colour, 37 in all, matching the number of holes on the larger layout;
        /// which set is loaded depends on set.stoneBalls.
        /// </summary>
        public static Bitmap[] balls = new Bitmap[37];
        /// <summary>
        /// Shuffled permutation of 0..36; the n-th hole met by OnDraw gets balls[ballindex[n]], so
        /// colours change with each shuffle but stay fixed during play.
        /// </summary>
        public static int[] ballindex = new int[37];
        /// <summary>
        /// Button images; entries 5 to 7 load only on KitKat or later, and OnDraw reads entry 5
        /// only under the same check.
        /// </summary>
        public static Bitmap[] mButton = new Bitmap[8];
        /// <summary>
        /// Pegs indexed by ordinal, which is the hole each peg starts in; the ordinal never
        /// changes, only pegPosition does as the peg moves or parks.
        /// </summary>
        public static Peg[] myBoard = new Peg [49];
        public static PegsolSet set = new PegsolSet();

        /// <summary>
        /// displayWidth is the board side in pixels, not always the screen width: on a wide display
        /// OnDraw shrinks it to fit the height. The old values let OnDraw detect a size change
        /// between frames.
        /// </summary>
        public static int displayWidth;
        public static int displayHeight;
        public static int oldDisplayWidth;
        public static int oldDisplayHeight;
        /// <summary>
        /// Ordinal of the peg removed by the latest jump, written by PegJump.
        /// </summary>
        public static int lastpark = 0;

        /// <summary>
        /// True only for a frame whose display size differs from the previous frame; it makes
        /// OnDraw rebuild peg and shadow bitmaps at the new size.
        /// </summary>
        public static bool CanvasChange = false;
        /// <summary>
        /// Set while a move sequence animates; taps on pegs, Doundo, Doredo and N_restart return at
        /// once while it is set, so input is dropped rather than queued.
        /// </summary>
        public static bool busy = false;

        /// <summary>
        /// Number of parked pegs, resting or still flying, recounted from zero by each OnDraw.
        /// </summary>
        public static int PegParkingCount = 0;

        /// <summary>
        /// Between a tap on a peg and a later tap on a highlighted hole, jumpFrom and jumpPeg hold
        /// the chosen peg's hole and ordinal, and jumpTo receives the target hole.
        /// </summary>
        public static int jumpFrom = -1;
        public static int jumpTo = -1;
        public static int jumpPeg = -1;
        /// <summary>
        /// Pending jump targets for the selected peg, filled by FindPos and highlighted by OnDraw.
        /// </summary>
        public static Possibilities pos = new Possibilities();

        public static bool loadedBoard = false;

        /// <summary>
        /// Occupancy per cell: the ordinal of the peg in it, -1 for an empty hole, or -2 for a cell
        /// that never got a peg, which includes every off-board corner. FindPos relies on real
        /// ordinals being above 1, since cells 0 and 1 are off the board.
        /// </summary>
        public static int[] emptyList = new int[49];
        /// <summary>
        /// Horizontal shift that centres the board on a wide display; GetPos subtracts it and
        /// SetPos adds it.
        /// </summary>
        static int GameOffset = 0;

        /// <summary>
        /// Settings load in a fixed order: CheckLang runs before language is read, so on first run
        /// the value it commits is the one read back, and the view is created last so CreateBitmaps
        /// sees the stoneBalls setting.
        /// </summary>
        [System.Obsolete]
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Window.AddFlags(WindowManagerFlags.Fullscreen);
            Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            // Defaults apply when a key is missing: first run, stone balls, the English layout,
            // "EN" and an animation time base of 500 ms.
            ISharedPreferences prefs = Application.Context.GetSharedPreferences("PegSolitaire", FileCreationMode.Private);
            set.firstRun = prefs.GetBoolean("firstRun", true);
            set.stoneBalls = prefs.GetBoolean("stoneBalls", true);
            CheckLang();
            set.english = prefs.GetBoolean("english", true);
            set.language = prefs.GetString("language", "EN");
            set.duration = prefs.GetInt("duration", 500);

            myView = new GameView(this);
            aText = " ";
            PegSolnls.curLanguage = set.language;
            SetContentView(myView);
        }

        /// <summary>
        /// Back asks for confirmation; only the positive button passes the press on to the base
        /// activity, the negative one just closes the dialog.
        /// </summary>
        [System.Obsolete]
        public override void OnBackPressed()
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle(PegSolnls.GetString(79, PegSolnls.curLanguage));
            builder.SetMessage(PegSolnls.GetString(78, PegSolnls.curLanguage));
            builder.SetPositiveButton(PegSolnls.GetString(2, PegSolnls.curLanguage), (senderAlert, args) =>
            {
                base.OnBackPressed();
            });
            builder.SetNegativeButton(PegSolnls.GetString(3, PegSolnls.curLanguage), (senderAlert, args) =>
            {
            });
            Dialog dialog = builder.Create();
            // The dialog is already built at this point, so the builder is no longer needed before
            // Show.
            builder.Dispose();
            dialog.Show();
        }

        /// <summary>
        /// Acts only on first run: maps the device UI language to a supported code, then saves it
        /// with firstRun set to false, so later launches keep the stored language.
        /// </summary>
        public void CheckLang()
        {
            if (set.firstRun)
            {
                // Upper-cased two-letter code, e.g. a German UI gives DE; Substring(0, 2) keeps
                // exactly two characters.
                string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpper().Substring(0, 2);
                if (lang == "NO") { lang = "NB"; }
                if (lang == "ZH") { lang = "CN"; }

                // The first list entry contained in the code wins; with no match set.language
                // keeps its current value, and that value is what gets saved.
                for (int i = 0; i < PegSolnls.numberOfLanguages; i++)
                {
                    if (lang.Contains(PegSolnls.languageList[i]))
                    {
                        lang = PegSolnls.languageList[i];
                        PegSolnls.curLanguage = PegSolnls.languageList[i];
                        // Both paths leave set.language equal to the match; the check only skips
                        // reassigning an identical value.
                        if (PegSolnls.curLanguage == set.language)
                        {
                            break;
                        }
                        set.language = lang;
                        PegSolnls.curLanguage = lang;
                        break;
                    }
                }

                // Commit writes synchronously, so the reads in OnCreate right after this call see
                // the saved language.
                set.firstRun = false;
                ISharedPreferencesEditor editor = Application.Context.GetSharedPreferences("PegSolitaire", FileCreationMode.Private).Edit();
                editor.PutString("language", set.language);
                editor.PutBoolean("firstRun", set.firstRun);
                editor.Commit();
            }
        }

        /// <summary>
        /// Drag handler for a view: Down stores the finger's x offset inside the view, and Move
        /// lays the view out so that offset stays under the finger, keeping width, top and bottom.
        /// Example: down at x 40, then raw x 300 gives left 260.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _viewX = e.GetX();
                    break;

                case MotionEventActions.Move:
                    int left = (int)(e.RawX - _viewX);
                    int right = left + v.Width;
                    v.Layout(left, v.Top, right, v.Bottom);
                    break;
            }
            myView.PostInvalidate();
            return true;
        }

        /// <summary>
        /// Maps a touch point to cell row * 7 + column on a grid of displayWidth / 7 pixel cells;
        /// rows below the board give 49 and up, which Touched treats as buttons. Example: board
        /// 1080 px, cell 154, touch at (500, 1200) gives column 3, row 7, cell 52.
        /// </summary>
        public static int GetPos(float x, float y)
        {
            int column;
            // Removes the centring shift so column 0 starts at the board's left edge.
            x -= GameOffset;
            int row = (int)(y / (displayWidth / 7));
            column = (int)(x / (displayWidth / 7));
            // A touch right of a centred board would give column 7 and so land in the next row's
            // first cell; clamping keeps it in its own row.
            if (column > 6)
            {
                column = 6;
            }
            // Likewise a touch left of a centred board stays in its row.
            if (column < 0)
            {
                column = 0;
            }
            // Rows are not clamped, so a touch far below the board yields cells past 55, which
            // fall through Touched's switches without effect.
            return row * 7 + column;
        }

        /// <summary>
        /// Inverse of GetPos: returns the top-left pixel at which a peg-sized bitmap sits centred
        /// in a cell. Example: board 1080 px gives cell 154 and peg 120, margin (154 - 120) / 2 =
        /// 17, so cell 24 (row 3, column 3) maps to (479, 479) plus GameOffset. Any int is
        /// accepted: SetPos(-2) gives row 0 and column -2 under C# truncation.
        /// </summary>
        public static Point SetPos(int peg)
        {
            Point p = new Point();
            int row, column;
            int topMargin = (displayWidth / 7 - displayWidth / divisor) / 2;
            int leftMargin = (displayWidth / 7 - displayWidth / divisor) / 2;
            row = peg / 7;
            column = peg % 7;
            p.Y = displayWidth / 7 * row + topMargin;
            p.X = displayWidth / 7 * column + leftMargin + GameOffset;
            return p;
        }

        /// <summary>
        /// Landing holes found by FindPos for peg myPeg; only dest1 up to dest(count) are current,
        /// the rest keep values from earlier searches. A count of 0 means no selection is pending.
        /// </summary>
        public class Possibilities
        {
            public int count;
            public int myPeg;
            public int dest1;
            public int dest2;
            public int dest3;
            public int dest4;
        }

        public struct Amove
        {
            public Point org;
            public Point dest;
            public int myPeg;
            public bool noEasing;
        }

        /// <summary>
        /// Per-peg state kept in myBoard; as a struct it is changed through myBoard[index]
        /// directly, never through a local copy.
        /// </summary>
        public struct Peg
        {
            public Bitmap peg;
            public Bitmap shad;
            public int pegOrdinal;
            /// <summary>
            /// Hole the peg sits in, or -2 while it is parked off the board.
            /// </summary>
            public int pegPosition;
            /// <summary>
            /// Non-null only while Move_Tile animates the peg; OnDraw then draws it there instead
            /// of at pegPosition.
            /// </summary>
            public Point flyPoint;
            /// <summary>
            /// Parking slot 0..36, assigned in hole order by OnDraw and turned into a screen point
            /// by GetThere.
            /// </summary>
            public int pegParking;
        }

        /// <summary>
        /// Draws the board and handles taps; its bitmaps belong to the instance, while the game
        /// state lives in MainActivity's statics, so a new view continues the same game.
        /// </summary>
        public class GameView : View
        {
            readonly Paint mPaint;
            readonly Paint tPaint;
            Paint msgPaint;
            private static Paint yPaint;

            /// <summary>
            /// Per-view scaled bitmaps; mBitmap and rBitmap are rebuilt every frame, while the
            /// button bitmaps are cut once on the first draw and not rebuilt on a size change.
            /// </summary>
            Bitmap mBitmap;
            Bitmap rBitmap;
            Bitmap sBitmap;
            Bitmap restartBitmap;
            Bitmap licenseBitmap;
            Bitmap redoBitmap;
            Bitmap undoBitmap;
            Bitmap setupBitmap;
            Bitmap printBitmap;
            /// <summary>
            /// Static, so only the first GameView clears the board arrays and decodes the bitmaps;
            /// later views reuse them.
            /// </summary>
            static bool initDone;

            /// <summary>
            /// Scan cursors for Restart: empt advances over cells to the next empty hole and ord
            /// over ordinals to the next parked peg; N_restart resets both to 0.
            /// </summary>
            public int ord;
            public int empt;


            /// <summary>
            /// Hooks the touch handler and, for the first view only, clears peg bitmaps and marks
            /// every cell -2 before CreateBitmaps; OnDraw then fills emptyList on its first pass.
            /// </summary>
            [System.Obsolete]
            public GameView(Context context) : base(context)
            {
                // Low profile dims the system bars.
                SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.LowProfile;

                Focusable = true;
                Touch += Touched;
                mPaint = new Paint { AntiAlias = true };
                tPaint = new Paint { AntiAlias = true };

                mBitmap?.Dispose();

                if (!initDone)
                {
                    for (int i = 0; i < 49; i++)
                    {
                        myBoard[i].peg = null;
                    }
                    for (int i = 0; i < 49; i++)
                    {
                        myBoard[i].shad = null;
                    }

                    for (int i = 0; i < 49; i++)
                    {
                        emptyList[i] = -2;
                    }

                    CreateBitmaps();

                    initDone = true;
                }
            }

            /// <summary>
            /// Decodes the 37 ball images for the chosen style, the shadow and the button images,
            /// then shuffles ballindex. Both branches fill the same slots 0 to 36, so balls is
            /// complete whatever the style.
            /// </summary>
            public void CreateBitmaps()
            {
                System.IO.Stream istr;

                if (!set.stoneBalls)
                {
                    istr = this.Resources.OpenRawResource(Resource.Drawable.orange); balls[0] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.brown); balls[1] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.brightyellow); balls[2] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.brightyellowtwo); balls[3] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.darkcyan); balls[4] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.darkerblue); balls[5] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.darkerpink); balls[6] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.darkergreen); balls[7] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.deeppurple); balls[8] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.purple0); balls[9] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.purple); balls[10] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.purple2); balls[11] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.purple3); balls[12] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.darkbrown); balls[13] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.plum); balls[14] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.plum2); balls[15] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.red); balls[16] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.rust); balls[17] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.rust2); balls[18] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.salmon); balls[19] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.salmonpink); balls[20] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.salmonpink2); balls[21] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.teal); balls[22] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.teal2); balls[23] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.teal3); balls[24] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.white); balls[25] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.whitepink); balls[26] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.whitesmoke); balls[27] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow022); balls[28] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow2); balls[29] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow); balls[30] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow0); balls[31] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow02); balls[32] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow03); balls[33] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow04); balls[34] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow05); balls[35] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow06); balls[36] = BitmapFactory.DecodeStream(istr);
                }
                else
                {
                    istr = this.Resources.OpenRawResource(Resource.Drawable.marble); balls[0] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.orangebrown); balls[1] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.brightyellow_s); balls[2] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.brightyellowtwo_s); balls[3] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.darkcyan_s); balls[4] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.darkerblue_s); balls[5] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.darkerpink_s); balls[6] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.darkergreen_s); balls[7] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.deeppurple_s); balls[8] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.purple0_s); balls[9] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.purple_s); balls[10] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.purple2_s); balls[11] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.purple3_s); balls[12] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.brown_s); balls[13] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.plum_s); balls[14] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.plum2_s); balls[15] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.red_s); balls[16] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.rust_s); balls[17] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.rust2_s); balls[18] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.salmon_s); balls[19] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.salmonpink_s); balls[20] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.salmonpink2_s); balls[21] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.teal_s); balls[22] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.teal2_s); balls[23] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.teal3_s); balls[24] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.white_s); balls[25] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.whitepink_s); balls[26] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.whitesmoke_s); balls[27] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow022_s); balls[28] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow2_s); balls[29] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow1_s); balls[30] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow0_s); balls[31] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow02_s); balls[32] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow03_s); balls[33] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow04_s); balls[34] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow05_s); balls[35] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.yellow06_s); balls[36] = BitmapFactory.DecodeStream(istr);
                }

                // The shadow's scaled size later sets the crop size for every peg and button
                // bitmap in OnDraw.
                istr = this.Resources.OpenRawResource(Resource.Drawable.shadow); shad = BitmapFactory.DecodeStream(istr);

                istr = this.Resources.OpenRawResource(Resource.Drawable.but_menu); mButton[0] = BitmapFactory.DecodeStream(istr);
                istr = this.Resources.OpenRawResource(Resource.Drawable.but_setup); mButton[1] = BitmapFactory.DecodeStream(istr);
                istr = this.Resources.OpenRawResource(Resource.Drawable.but_fastrewind); mButton[2] = BitmapFactory.DecodeStream(istr);
                istr = this.Resources.OpenRawResource(Resource.Drawable.but_fastforward); mButton[3] = BitmapFactory.DecodeStream(istr);
                istr = this.Resources.OpenRawResource(Resource.Drawable.but_force_close); mButton[4] = BitmapFactory.DecodeStream(istr);
                // The print button in OnDraw and Touched is gated by the same version check, so
                // mButton[5] is read only when loaded.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                {
                    istr = this.Resources.OpenRawResource(Resource.Drawable.but_camera); mButton[5] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.but_restart); mButton[6] = BitmapFactory.DecodeStream(istr);
                    istr = this.Resources.OpenRawResource(Resource.Drawable.but_about); mButton[7] = BitmapFactory.DecodeStream(istr);
                }

                // Starts as the identity 0..36 before shuffling.
                for (int i = 0; i < 37; i++)
                {
                    ballindex[i] = i;
                }

                System.Random r = new System.Random();

                // Fisher-Yates shuffle: each slot i swaps with a random slot in 0..i. Example: if
                // r.Next(37) returns 5, slots 36 and 5 trade values.
                for (int i = 36; i >= 0; i--)
                {
                    int temp = ballindex[i];
                    int randomIndex = r.Next(i + 1);
                    ballindex[i] = ballindex[randomIndex];
                    ballindex[randomIndex] = temp;
                }
            }

            /// <summary>
            /// Acts only on touch-down: the cell under the finger picks a button action or a board
            /// tap depending on moveButtons, then the view redraws. As an async void handler, an
            /// awaited jump carries on after the event has returned.
            /// </summary>
            public async void Touched(object sender, TouchEventArgs args)
            {
                MotionEvent touch = args.Event;
                if (touch.Action == MotionEventActions.Down)
                {
                    _viewX = touch.GetX();
                    _viewY = touch.GetY();
                    int position = GetPos(_viewX, _viewY);

                    // In this layout buttons use corner cells 0, 1, 5, 6, 42 and 48, which
                    // PegExists rejects, so they never overlap a hole.
                    if (moveButtons)
                    {
                        switch (position)
                        {
                            case 0:
                                Context.StartActivity(typeof(Setup));
                                break;

                            case 1:
                                if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                                {
                                    Context.StartActivity(typeof(Print));
                                }
                                break;

                            case 42:
                                Doundo();
                                break;

                            case 48:
                                Doredo();
                                break;
                            case 5:
                                Context.StartActivity(typeof(License));
                                break;

                            case 6:
                                // Restart needs at least one move in the history; with an empty
                                // history the tap is ignored.
                                if (_undo.Docount() > 0)
                                    N_restart();
                                break;

                            default:
                                if (position < 47)
                                {
                                    await TileClick(position);
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Here buttons sit in row 7 under the board, cells 49 to 55 without 52.
                        switch (position)
                        {
                            case 49:
                                Context.StartActivity(typeof(Setup));
                                break;

                            case 50:
                                if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                                {
                                    Context.StartActivity(typeof(Print));
                                }
                                break;

                            case 51:
                                Doundo();
                                break;

                            case 53:
                                Doredo();
                                break;

                            case 54:
                                Context.StartActivity(typeof(License));
                                break;

                            case 55:
                                if (_undo.Docount() > 0)
                                    N_restart();
                                break;
                            default:
                                // Only board rows reach TileClick; 52 and anything below row 7 are
                                // ignored.
                                if (position < 47)
                                {
                                    await TileClick(position);
                                }
                                break;
                        }
                    }
                }
                myView.PostInvalidate();
            }

            /// <summary>
            /// Redo takes the most recently undone move from the front of _redo, where Doundo
            /// inserts it, and appends it back onto _undo. busy stays set until the animations finish,
            /// so taps made in the meantime are dropped.
            /// </summary>
            private async void Doredo()
            {
                if (busy) { return; }
                if (CanRedo())
                {
                    // Clears a pending selection so OnDraw stops highlighting and a stray tap on
                    // an old target does nothing.
                    pos.count = 0;
                    Move m = _redo.Take(0);
                    // Checked after Take, so the button hides once the last redo has been used.
                    if (CanRedo() == false) { redoOn = false; }
                    _undo.Append(m);
                    undoOn = true;
                    busy = true;
                    // A jumpPeg of 0 marks the opening removal, as TileClick records it; no real
                    // peg has ordinal 0 because cell 0 is off the board.
                    if (m.jumpPeg == 0)
                    {
                        // Not awaited: the state updates and busy = false follow at once while the
                        // peg flies to its parking point.
                        Move_Tile(m.from, -2, m.parkPeg);
                        emptyList[m.from] = -1;
                        myBoard[m.parkPeg].pegPosition = -2;
                        firstPeg = false;
                        busy = false;
                        aText = PegSolnls.GetString(29, PegSolnls.curLanguage);
                    }
                    else
                    {
                        // The jumper moves first; the wait of set.duration (500 ms by default)
                        // lets that animation end before Redo_remove parks the jumped peg.
                        Move_Tile(m.from, m.to, m.jumpPeg);
                        emptyList[m.from] = -1;
                        emptyList[m.to] = m.jumpPeg;
                        myBoard[m.jumpPeg].pegPosition = m.to;
                        await Task.Delay(set.duration);

                        await Redo_remove(m);
                    }
                }
            }

            /// <summary>
            /// Finds the jumped-over hole from the move's endpoints: a difference of 2 is a jump
            /// within a row and 14 spans two rows, so the middle is the larger index minus 1 or 7.
            /// Example: 38 to 24 gives from - to = 14, middle 31.
            /// </summary>
            async Task Redo_remove(Move m)
            {
                int parkRestore = -1;

                if (m.from - m.to == 2) { parkRestore = m.from - 1; }
                if (m.to - m.from == 2) { parkRestore = m.to - 1; }
                if (m.from - m.to == 14) { parkRestore = m.from - 7; }
                if (m.to - m.from == 14) { parkRestore = m.to - 7; }

                // A target of 6 takes Move_Tile's parking branch but keeps 10 frames, unlike the 7
                // used for -2.
                await Move_Tile(parkRestore, 6, m.parkPeg);

                emptyList[parkRestore] = -1;
                myBoard[m.parkPeg].pegPosition = -2;

                busy = false;
            }

            public bool CanRedo()
            {
                return _redo.Docount() > 0;
            }

            public bool CanUndo()
            {
                return _undo.Docount() > 0;
            }


            /// <summary>
            /// Reverses the newest move and puts it at the front of _redo. The opening removal is
            /// undone by flying the peg back into its hole; a jump is undone in two stages, first
            /// the jumped peg returns to the middle hole, then after set.duration the jumper goes
            /// back.
            /// </summary>
            private async void Doundo()
            {
                if (busy) { return; }
                if (CanUndo())
                {
                    pos.count = 0;
                    // Drops a pending selection, since the holes it refers to are about to change.
                    jumpFrom = -1;
                    Move m = _undo.Take(_undo.Docount() - 1);
                    if (CanUndo() == false) { undoOn = false; }
                    _redo.Insert(0, m);
                    redoOn = true;
                    busy = true;
                    if (m.jumpPeg == 0)
                    { 
                        // The return flight starts from SetPos(6), the top-right corner cell, not
                        // from the parking point.
                        await Move_Tile(6, m.from, m.parkPeg);
                        emptyList[m.from] = m.parkPeg;
                        myBoard[m.parkPeg].pegPosition = m.from;
                        firstPeg = true;
                        busy = false;
                        aText = PegSolnls.GetString(30, PegSolnls.curLanguage);
                    }
                    else
                    {
                        // Same endpoint arithmetic as Redo_remove, e.g. 26 to 24 gives from - to =
                        // 2 and middle 25.
                        int parkRestore = -1;

                        if (m.from - m.to == 2) { parkRestore = m.from - 1; }
                        if (m.to - m.from == 2) { parkRestore = m.to - 1; }
                        if (m.from - m.to == 14) { parkRestore = m.from - 7; }
                        if (m.to - m.from == 14) { parkRestore = m.to - 7; }

                        // Not awaited; starting from SetPos(-2), row 0 and column -2, the peg
                        // enters from the left of the top row. The hole is marked filled straight
                        // away.
                        Move_Tile(-2, parkRestore, m.parkPeg);

                        myBoard[m.parkPeg].pegPosition = parkRestore;
                        emptyList[myBoard[m.parkPeg].pegPosition] = m.parkPeg;

                        await Task.Delay(set.duration);

                        await Undo_jump(m);
                    }

                }
            }

            /// <summary>
            /// Moves the jumper back and restores both holes; busy is released only after this
            /// flight, ending the undo.
            /// </summary>
            async Task Undo_jump(Move m)
            {
                await Move_Tile(m.to, m.from, m.jumpPeg);

                emptyList[m.to] = -1;
                emptyList[m.from] = m.jumpPeg;
                myBoard[m.jumpPeg].pegPosition = m.from;
                busy = false;
            }  

            /// <summary>
            /// Treats a tap on a board hole in three ways: an empty hole completes a pending jump
            /// if it is one of pos's targets; while firstPeg holds, a peg is parked to open the
            /// board; afterwards a peg becomes the jump source, jumped at once if it has one
            /// target, or left with its targets highlighted for the next tap.
            /// </summary>
            async Task TileClick(int position)
            {
                if (!PegExists(position))
                {
                    return;
                }

                int Ordinal = emptyList[position];

                // Empty-hole taps are handled before the busy check so a highlighted target can
                // still be chosen; any tap on an empty hole clears the selection afterwards.
                if (Ordinal == -1)
                {
                    if (pos.count != 0)
                    {
                        // The count limits which dest fields are compared, since fields above it
                        // hold stale values from earlier searches.
                        switch (pos.count)
                        {
                            case 4:
                                if ((pos.dest1 == position) || (pos.dest2 == position) || (pos.dest3 == position) || (pos.dest4 == position))
                                {
                                    jumpTo = position;
                                    await PegJump(jumpFrom, jumpTo, jumpPeg);
                                }
                                break;

                            case 3:
                                if ((pos.dest1 == position) || (pos.dest2 == position) || (pos.dest3 == position))
                                {
                                    jumpTo = position;
                                    await PegJump(jumpFrom, jumpTo, jumpPeg);
                                }
                                break;

                            case 2:
                                if ((pos.dest1 == position) || (pos.dest2 == position))
                                {
                                    jumpTo = position;
                                    await PegJump(jumpFrom, jumpTo, jumpPeg);
                                }
                                break;

                            case 1:
                                if (pos.dest1 == position)
                                {
                                    jumpTo = position;
                                    await PegJump(jumpFrom, jumpTo, jumpPeg);
                                }
                                break;

                            default:
                                pos.count = 0;
                                break;
                        }
                        pos.count = 0;
                    }
                    return;
                }

                // From here on the tap is on a peg, and it is dropped while an animation runs.
                if (busy) { return; }
                if (myBoard[Ordinal].pegPosition == -2)
                {
                    return;
                }

                if (firstPeg)
                {
                    if (myBoard[Ordinal].pegPosition != -2)
                    {
                        busy = false;
                        int mpos = myBoard[Ordinal].pegPosition;
                        // The board changes before the flight, so frames drawn during it see the
                        // hole empty and show the peg only at its flyPoint.
                        emptyList[myBoard[Ordinal].pegPosition] = -1;
                        myBoard[Ordinal].pegPosition = -2;
                        await Move_Tile(mpos, -2, Ordinal);
                        // Recorded with jumpPeg 0 and the parking slot in the second field; Doundo
                        // and Doredo recognise the opening move by that 0.
                        Move m = new Move(mpos, myBoard[Ordinal].pegParking, 0, Ordinal);
                        _undo.Append(m);
                        undoOn = true;
                        firstPeg = false;
                        aText = PegSolnls.GetString(29, PegSolnls.curLanguage);
                    }
                }
                else
                {
                    if (myBoard[Ordinal].pegPosition != -2)
                    {
                        // The jump source is the peg's current hole, not its ordinal; the two
                        // differ once the peg has moved.
                        jumpFrom = myBoard[Ordinal].pegPosition;
                        jumpPeg = Ordinal;
                        pos.count = 0;
                        pos.myPeg = Ordinal;

                        // With exactly one target the jump runs now; with two to four the targets
                        // stay in pos for OnDraw to highlight and the next empty-hole tap to
                        // choose; with none nothing happens.
                        if (FindPos(jumpFrom, true) == 1)
                        {
                            busy = true;
                            await PegJump(jumpFrom, pos.dest1, jumpPeg);
                            aText = PegSolnls.GetString(29, PegSolnls.curLanguage);
                        }
                    }
                }
            }

            /// <summary>
            /// Animates a peg by stepping its flyPoint through a series of frames and invalidating;
            /// a target of -2 means the peg's parking point and uses 7 frames instead of 10. The
            /// start is always SetPos(from). Frames run 0..steps-1, so the last drawn point stops
            /// one step short; once flyPoint is cleared OnDraw shows the peg at pegPosition, or not
            /// at all if it is parked.
            /// </summary>
            async Task Move_Tile(int from, int to, int ordinal)
            {

                int steps = 10;
                moving = true;

                if (to == -2)
                {
                    to = 6;
                    steps = 7;
                }

                Point p = SetPos(from);
                long fromX = p.X;
                long fromY = p.Y;
                p.Dispose();

                long toX;
                long toY;

                if (to != 6)
                {
                    p = SetPos(to);
                    toX = p.X;
                    toY = p.Y;
                    p.Dispose();
                }
                else
                {
                    p = GetThere(myBoard[ordinal].pegParking);
                    toX = p.X;
                    toY = p.Y;
                    p.Dispose();
                }

                for (int i = 0; i < steps; i++)
                {
                    // Integer division truncates the step: with fromX 0, toX 105 and 10 steps each
                    // step is 10 px, so frames fall at 0 to 90.
                    myBoard[ordinal].flyPoint = new Point((int)(fromX + ((toX - fromX) / steps) * i), (int)(fromY + ((toY - fromY) / steps) * i));
                    Invalidate();
                    // With the default duration of 500 the pause is 6 ms per frame, about 60 ms
                    // for a 10-frame flight.
                    await Task.Delay(set.duration / 80);
                }
                // Clearing flyPoint hands drawing back to OnDraw's resting-peg pass.
                myBoard[ordinal].flyPoint.Dispose();
                myBoard[ordinal].flyPoint = null;
                moving = false;
                Invalidate();
            }

            /// <summary>
            /// Performs a jump when the target is empty and exactly two cells away along a row or
            /// column: updates the holes, records the move with the jumped peg, clears redo,
            /// animates and parks the middle peg. Any other target leaves the board untouched but
            /// still clears busy.
            /// </summary>
            async Task PegJump(int fromHere, int toThere, int peg)
            {

                if (emptyList[toThere] != -1)
                {
                    return;
                }

                // Row and column are compared separately because an index difference of 2 alone
                // would accept 20 to 22, which spans row 2 column 6 and row 3 column 1.
                int currentX = fromHere % 7;
                int currentY = fromHere / 7;
                int hereX = toThere % 7;
                int hereY = toThere / 7;

                if (((currentX == hereX) && (currentY == hereY + 2)) || ((currentX == hereX) && (currentY == hereY - 2)) || ((currentY == hereY) && (currentX == hereX + 2)) || ((currentY == hereY) && (currentX == hereX - 2)))
                {
                    int middleX;
                    int middleY;

                    // busy holds until the jumped peg is parked, also for a jump to a chosen
                    // target, so undo, redo and restart taps are dropped meanwhile.
                    busy = true;
                    emptyList[fromHere] = -1;
                    emptyList[toThere] = peg;
                    myBoard[peg].pegPosition = toThere;

                    if (currentX == hereX)
                    {
                        if (hereY > currentY)
                        {
                            middleX = hereX;
                            middleY = currentY + 1;
                        }
                        else
                        {
                            middleX = hereX; middleY = currentY - 1;
                        }
                    }
                    else
                    {
                        if (hereX > currentX)
                        {
                            middleY = hereY; middleX = currentX + 1;
                        }
                        else
                        {
                            middleY = hereY; middleX = currentX - 1;
                        }
                    }
                    // Middle cell index; e.g. 17 to 31 (column 3, rows 2 and 4) gives row 3,
                    // column 3, cell 24.
                    int pegtoremove = (middleY * 7) + middleX;
                    // The removed peg's ordinal is read here, before Remove clears its hole.
                    Move m = new Move(fromHere, toThere, peg, emptyList[pegtoremove]);
                    _undo.Append(m);

                    // A new jump makes the undone moves obsolete, so the redo list is emptied.
                    while (_redo.Docount() != 0) { _redo.RemoveFirst(); }
                    redoOn = false;
                    // Not awaited; after a third of set.duration (166 ms by default) the jumped
                    // peg starts to leave.
                    Move_Tile(fromHere, toThere, peg);

                    await Task.Delay(set.duration / 3);

                    lastpark = m.parkPeg;

                    // If the middle hole is empty, Remove returns without parking anything.
                    await Remove(pegtoremove);
                }
                busy = false;
            }

            /// <summary>
            /// Parks the peg in hole tilePos after a pause of a fifth of set.duration (100 ms by
            /// default), then marks it parked and the hole empty.
            /// </summary>
            async Task Remove(int tilePos)
            {
                int peg = emptyList[tilePos];

                if (peg == -1)
                {
                    return;
                }

                await Task.Delay(set.duration / 5);

                await Move_Tile(tilePos, -2, peg);

                myBoard[peg].pegPosition = -2;
                emptyList[tilePos] = -1;

                busy = false;
            }

            /// <summary>
            /// Counts legal jumps for the peg at hole jF in the order left, right, up, down,
            /// storing targets in dest1 onward as they are found. A direction counts if the landing
            /// cell is a hole on this layout, it is empty and the cell between holds a peg.
            /// </summary>
            int FindPos(int jF, bool text)
            {
                pos.count = 0;

                int currentX = jF % 7;
                int currentY = jF / 7;

                // A column above 1 keeps jF - 2 in the same row; the row checks below likewise
                // keep the +-14 cells inside 0..48.
                if (currentX > 1)
                {
                    if (PegExists(jF - 2))
                    {
                        if (emptyList[jF - 2] == -1)
                        {
                            // Above 1 means a peg: -1 and -2 fail, and ordinals 0 and 1 never
                            // occur because those cells are off the board.
                            if (emptyList[jF - 1] > 1)
                            {
                                pos.count++;
                                pos.dest1 = jF - 2;
                            }
                        }
                    }
                }

                if (currentX < 5)
                {
                    if (PegExists(jF + 2))
                    {
                        if (emptyList[jF + 2] == -1)
                        {
                            if (emptyList[jF + 1] > 1)
                            {
                                pos.count++;
                                switch (pos.count)
                                {
                                    case 1:
                                        pos.dest1 = jF + 2;
                                        break;
                                    case 2:
                                        pos.dest2 = jF + 2;
                                        break;
                                }
                            }
                        }
                    }
                }
                if (currentY > 1)
                {
                    if (PegExists(jF - 14))
                    {
                        if (emptyList[jF - 14] == -1)
                        {
                            if (emptyList[jF - 7] > 1)
                            {
                                pos.count++;
                                switch (pos.count)
                                {
                                    case 1:
                                        pos.dest1 = jF - 14;
                                        break;
                                    case 2:
                                        pos.dest2 = jF - 14;
                                        break;
                                    case 3:
                                        pos.dest3 = jF - 14;
                                        break;
                                }
                            }
                        }
                    }
                }

                if (currentY < 5)
                {
                    if (PegExists(jF + 14))
                    {
                        if (emptyList[jF + 14] == -1)
                        {
                            if (emptyList[jF + 7] > 1)
                            {
                                pos.count++;
                                switch (pos.count)
                                {
                                    case 1:
                                        pos.dest1 = jF + 14;
                                        break;
                                    case 2:
                                        pos.dest2 = jF + 14;
                                        break;
                                    case 3:
                                        pos.dest3 = jF + 14;
                                        break;
                                    case 4:
                                        pos.dest4 = jF + 14;
                                        break;
                                }
                            }
                        }
                    }
                }
                // With text set, several targets switch the status line to its choose-a-target
                // message.
                if (text)
                {
                    if (pos.count > 1)
                    {
                        aText = PegSolnls.GetString(60, PegSolnls.curLanguage);
                    }
                }

                return pos.count;
            }

            /// <summary>
            /// Each frame re-derives the board size and layout from the display metrics, then draws
            /// the board image, target highlights, resting pegs with shadows, flying pegs on top,
            /// the buttons and the status line. The first frame also sets up the game, giving each
            /// hole its peg, parking slot and colour.
            /// </summary>
            protected override void OnDraw(Canvas canvas)
            {
                canvas.DrawARGB(255, 0, 70, 100);
                DisplayMetrics dm = Resources.DisplayMetrics;

                float scalewidth;
                Point p;

                displayWidth = dm.WidthPixels;
                displayHeight = dm.HeightPixels;

                // CanvasChange stays true for exactly one frame after a size change.
                if ((oldDisplayWidth != dm.WidthPixels) || (oldDisplayHeight != dm.HeightPixels))
                {
                    CanvasChange = true;
                    oldDisplayWidth = dm.WidthPixels;
                    oldDisplayHeight = dm.HeightPixels;
                }
                else
                {
                    CanvasChange = false;
                }

                Matrix boardMatrix = new Matrix();

                // Example: 1080x1920 gives buttonHeight 106 and 1080 < 1814, so buttons go under
                // the board; on 1920x1080 the test fails and buttons move into the corner cells.
                int buttonHeight = displayHeight / (divisor * 2);
                if (displayWidth < displayHeight - (buttonHeight))
                {
                    moveButtons = false;
                }
                else
                {
                    moveButtons = true;
                }

                // A tall display lets the board span the width; otherwise the board side is the
                // height minus a ninth and it is centred. Example 1920x1080: side 960, pegWidth
                // 106, GameOffset (1920 - 954) / 2 = 483. On 1080x1920: pegWidth 120, scale 3.
                if (displayWidth < displayHeight - (displayHeight / divisor))
                {
                    pegWidth = displayWidth / divisor;
                    scalewidth = displayWidth / 360f;
                    GameOffset = 0;
                }
                else
                {
                    pegWidth = (displayHeight - (displayHeight / divisor)) / divisor;
                    scalewidth = ((displayHeight - (displayHeight / divisor)) / 360f);
                    displayWidth = displayHeight - (displayHeight / divisor);
                    GameOffset = (dm.WidthPixels - (pegWidth * divisor)) / 2;
                }

                // Scaling by displayWidth / 360 makes a 360 px image span the whole board.
                boardMatrix.PostScale(scalewidth, scalewidth);

                System.IO.Stream istr;

                // The image follows the layout flag, which also drives PegExists.
                if (set.english == true)
                {
                    istr = this.Resources.OpenRawResource(Resource.Drawable.pegsol_english);
                }
                else
                {
                    istr = this.Resources.OpenRawResource(Resource.Drawable.pegsol_euro);
                }

                mBitmap?.Dispose();

                // Decoded again on every frame, the previous frame's bitmap being disposed first.
                mBitmap = BitmapFactory.DecodeStream(istr);
                istr.Dispose();
                int i = mBitmap.GetScaledWidth(canvas);
                int j = mBitmap.GetScaledHeight(canvas);

                rBitmap?.Dispose();

                // If the scaled size reads 0, 360 is used for both sides.
                if (i == 0)
                {
                    i = j = 360;
                }
                rBitmap = Bitmap.CreateBitmap(mBitmap, 0, 0, i, j, boardMatrix, false);

                tPaint.Alpha = 125;

                canvas.DrawBitmap(rBitmap, GameOffset, 0, mPaint);

                // i and j from the shadow serve as the crop size for every peg and button bitmap
                // below, all scaled by pegWidth / 100; 100 is used when the size reads 0.
                i = shad.GetScaledWidth(canvas);
                j = shad.GetScaledHeight(canvas);

                if (i == 0)
                {
                    i = j = 100;
                }

                Matrix pegMatrix = new Matrix();
                scalewidth = pegWidth / 100.0f;
                pegMatrix.PostScale(scalewidth, scalewidth);

                // Built on the first frame; later rebuilt only on a size change inside the peg
                // loop.
                if (sBitmap == null)
                {
                    sBitmap = Bitmap.CreateBitmap(shad, 0, 0, i, j, pegMatrix, false);
                }

                yPaint = new Paint { Color = Color.Yellow, Alpha = 125 };

                // Only 2 to 4 targets are highlighted; a single target has already been jumped to
                // by TileClick.
                switch (pos.count)
                {
                    case 2:
                        p = SetPos(pos.dest1);
                        canvas.DrawCircle(p.X + (pegWidth / 2), p.Y + (pegWidth / 2), pegWidth / 2, yPaint);
                        p.Dispose();
                        p = SetPos(pos.dest2);
                        canvas.DrawCircle(p.X + (pegWidth / 2), p.Y + (pegWidth / 2), pegWidth / 2, yPaint);
                        p.Dispose();
                        break;
                    case 3:
                        p = SetPos(pos.dest1);
                        canvas.DrawCircle(p.X + (pegWidth / 2), p.Y + (pegWidth / 2), pegWidth / 2, yPaint);
                        p.Dispose();
                        p = SetPos(pos.dest2);
                        canvas.DrawCircle(p.X + (pegWidth / 2), p.Y + (pegWidth / 2), pegWidth / 2, yPaint);
                        p.Dispose();
                        p = SetPos(pos.dest3);
                        canvas.DrawCircle(p.X + (pegWidth / 2), p.Y + (pegWidth / 2), pegWidth / 2, yPaint);
                        p.Dispose();
                        break;
                    case 4:
                        p = SetPos(pos.dest1);
                        canvas.DrawCircle(p.X + (pegWidth / 2), p.Y + (pegWidth / 2), pegWidth / 2, yPaint);
                        p.Dispose();
                        p = SetPos(pos.dest2);
                        canvas.DrawCircle(p.X + (pegWidth / 2), p.Y + (pegWidth / 2), pegWidth / 2, yPaint);
                        p.Dispose();
                        p = SetPos(pos.dest3);
                        canvas.DrawCircle(p.X + (pegWidth / 2), p.Y + (pegWidth / 2), pegWidth / 2, yPaint);
                        p.Dispose();
                        p = SetPos(pos.dest4);
                        canvas.DrawCircle(p.X + (pegWidth / 2), p.Y + (pegWidth / 2), pegWidth / 2, yPaint);
                        p.Dispose();
                        break;
                }

                // PCount numbers holes in scan order, giving each peg its colour index and parking
                // slot.
                int PCount = 0;
                PegParkingCount = 0;


                // First pass: draws resting pegs and counts parked ones; pegs with a flyPoint wait
                // for the second pass so they appear above the rest. Cell 48 is a corner, so
                // stopping before it skips no hole.
                for (int ord = 0; ord < 48; ord++)
                {
                    if (PegExists(ord))
                    {
                        if (myBoard[ord].peg == null)
                        {
                            // First frame for this hole: without ballsChanged the peg's ordinal
                            // and position become the hole, and emptyList takes real ordinals in
                            // place of -2.
                            myBoard[ord].peg = Bitmap.CreateBitmap(balls[ballindex[PCount]], 0, 0, i, j, pegMatrix, false);
                            // With ballsChanged only the image is rebuilt; position, parking slot
                            // and emptyList keep the running game.
                            if (!ballsChanged)
                            {
                                myBoard[ord].pegPosition = ord;
                                myBoard[ord].pegParking = PCount++;
                                myBoard[ord].pegOrdinal = ord;
                                emptyList[ord] = myBoard[ord].pegOrdinal;
                            }
                            else
                            {
                                PCount++;
                            }
                        }
                        else
                        {
                            //Resolution change ie: orientation change
                            if (CanvasChange)
                            {
                                // Rebuilt at the new pegWidth; PCount still advances so each hole
                                // keeps its colour index.
                                myBoard[ord].peg.Dispose();
                                myBoard[ord].peg = Bitmap.CreateBitmap(balls[ballindex[PCount]], 0, 0, i, j, pegMatrix, false);
                                // The shared shadow is rebuilt at the new size as well.
                                sBitmap?.Dispose();
                                sBitmap = Bitmap.CreateBitmap(shad, 0, 0, i, j, pegMatrix, false);
                                if (!ballsChanged)
                                {
                                    myBoard[ord].pegParking = PCount++;
                                }
                                else
                                {
                                    PCount++;
                                }
                            }
                        }

                        if (myBoard[ord].shad == null)
                        {
                            myBoard[ord].shad = sBitmap;
                        }

                        if (myBoard[ord].flyPoint == null)
                        {
                            if (myBoard[ord].pegPosition != -2)
                            {
                                p = SetPos(myBoard[ord].pegPosition);
                                // Shadow drawn 10 px down and right at alpha 125 under the peg.
                                canvas.DrawBitmap(sBitmap, p.X + 10, p.Y + 10, tPaint);
                                canvas.DrawBitmap(myBoard[ord].peg, p.X, p.Y, mPaint);
                                p.Dispose();
                            }
                            else
                            {
                                // A parked peg that is not flying is not drawn at all.
                                PegParkingCount++;
                            }
                        }
                    }
                }
                // Cleared after one pass, so a ballsChanged request affects only the next frame.
                ballsChanged = false;

                // Second pass: draws flying pegs, including those heading to or from parking, on
                // top of the resting ones.
                for (int ord = 0; ord < 48; ord++)
                {
                    if (PegExists(ord))
                    {
                        if (myBoard[ord].peg == null)
                        {
                            myBoard[ord].peg = Bitmap.CreateBitmap(balls[ballindex[PCount]], 0, 0, i, j, pegMatrix, false);
                            myBoard[ord].pegPosition = ord;
                            myBoard[ord].pegParking = PCount++;
                            myBoard[ord].pegOrdinal = ord;
                            myBoard[ord].flyPoint = new Point();
                        }
                        if (myBoard[ord].shad == null)
                        {
                            myBoard[ord].shad = sBitmap;
                        }
                        if (myBoard[ord].flyPoint != null)
                        {
                            if (myBoard[ord].pegPosition != -2)
                            {
                                canvas.DrawBitmap(myBoard[ord].peg, myBoard[ord].flyPoint.X, myBoard[ord].flyPoint.Y, mPaint);
                            }
                            else
                            {
                                canvas.DrawBitmap(myBoard[ord].peg, myBoard[ord].flyPoint.X, myBoard[ord].flyPoint.Y, mPaint);
                                PegParkingCount++;
                            }
                        }
                    }
                }

                // Each button is cut from its mButton image at peg size and placed either in a
                // corner cell or in row 7, matching the cells Touched checks.
                if (restartBitmap == null)
                {
                    restartBitmap = Bitmap.CreateBitmap(mButton[0], 0, 0, i, j, pegMatrix, false);
                }

                if (restartOn == true)
                {
                    if (moveButtons)
                    {
                        p = SetPos(6);
                    }
                    else
                    {
                        p = SetPos(55);
                    }
                    canvas.DrawBitmap(restartBitmap, p.X, p.Y, mPaint);
                    p.Dispose();
                }

                if (licenseBitmap == null)
                {
                    licenseBitmap = Bitmap.CreateBitmap(mButton[1], 0, 0, i, j, pegMatrix, false);
                }

                if (moveButtons)
                {
                    p = SetPos(5);
                }
                else
                {
                    p = SetPos(54);
                }
                canvas.DrawBitmap(licenseBitmap, p.X, p.Y, mPaint);
                p.Dispose();

                if (redoBitmap == null)
                {
                    redoBitmap = Bitmap.CreateBitmap(mButton[2], 0, 0, i, j, pegMatrix, false);
                }

                if (redoOn == true)
                {
                    if (moveButtons)
                    {
                        p = SetPos(48);
                    }
                    else
                    {
                        p = SetPos(53);
                    }
                    canvas.DrawBitmap(redoBitmap, p.X, p.Y, mPaint);
                    p.Dispose();
                }

                if (undoBitmap == null)
                {
                    undoBitmap = Bitmap.CreateBitmap(mButton[3], 0, 0, i, j, pegMatrix, false);
                }

                if (undoOn == true)
                {
                    if (moveButtons)
                    {
                        p = SetPos(42);
                    }
                    else
                    {
                        p = SetPos(51);
                    }
                    canvas.DrawBitmap(undoBitmap, p.X, p.Y, mPaint);
                    p.Dispose();
                }

                if (setupBitmap == null)
                {
                    setupBitmap = Bitmap.CreateBitmap(mButton[4], 0, 0, i, j, pegMatrix, false);
                }

                if (menuOn == true)
                {
                    if (moveButtons)
                    {
                        p = SetPos(0);
                    }
                    else
                    {
                        p = SetPos(49);
                    }
                    canvas.DrawBitmap(setupBitmap, p.X, p.Y, mPaint);
                    p.Dispose();
                }

                if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                {
                    if (printBitmap == null)
                    {
                        printBitmap = Bitmap.CreateBitmap(mButton[5], 0, 0, i, j, pegMatrix, false);
                    }

                    if (moveButtons)
                    {
                        p = SetPos(1);
                    }
                    else
                    {
                        p = SetPos(50);
                    }
                    canvas.DrawBitmap(printBitmap, p.X, p.Y, mPaint);
                    p.Dispose();
                }

                // Paint is built per frame; if setting LetterSpacing throws, the text size drops
                // to 18.
                msgPaint = new Paint { Color = Color.White, TextSize = 24 };
                msgPaint.SetTypeface(Typeface.SansSerif);
                try
                {
                    msgPaint.LetterSpacing = 0;
                }
                catch (System.Exception)
                {
                    msgPaint.TextSize = 18;
                }

                // The status text is recomputed from game state on every frame, so text assigned
                // elsewhere shows only until the next draw.
                if (firstPeg)
                {
                    aText = PegSolnls.GetString(30, PegSolnls.curLanguage);
                }
                else
                {
                    if (pos.count > 1)
                    {
                        aText = PegSolnls.GetString(60, PegSolnls.curLanguage);
                    }
                    else
                    {
                        aText = PegSolnls.GetString(29, PegSolnls.curLanguage);
                    }
                }

                // Text sits in row 7 when buttons are in the corners, else in row 8 below the
                // button row.
                if (moveButtons)
                {
                    p = SetPos(50);
                }
                else
                {
                    p = SetPos(56);
                }

                canvas.DrawText(aText, 10 + GameOffset, p.Y + 10, msgPaint);
                p.Dispose();
                pegMatrix.Dispose();
            }

            /// <summary>
            /// Parking point for a slot: the angle is 9 * park radians, since Math.Cos and Math.Sin
            /// take radians, on a circle of radius 0.65 of the board side around the board's
            /// centre, so points can fall past the board edges. Example: board 1080, peg 120, park
            /// 1 gives radius 702, angle 9 rad and a point near (-159, 769). GameOffset is not
            /// added.
            /// </summary>
            Point GetThere(int park)
            {
                Point p = new Point();
                double stepAngle = 9 * park;
                double radiusStart = displayWidth * 1.30 * .50;

                p.X = displayWidth / 2 - pegWidth / 2;
                p.Y = displayWidth / 2 - pegWidth / 2;
                p.X = p.X + (int)(radiusStart * System.Math.Cos(stepAngle));
                p.Y = p.Y + (int)(radiusStart * System.Math.Sin(stepAngle));

                return p;
            }

            /// <summary>
            /// Board shape test for cells 0..48: twelve corner cells, three per corner, are never
            /// holes, and 8, 12, 36 and 40 are holes only when set.english is false, giving 33
            /// holes on the English layout and 37 on the other.
            /// </summary>
            public bool PegExists(int ordinal)
            {
                if (ordinal > 48) { return false; }
                if (ordinal < 0) { return false; }
                switch (ordinal)
                {
                    case 0:
                    case 1:
                    case 5:
                    case 6:
                    case 7:
                    case 13:
                    case 35:
                    case 41:
                    case 42:
                    case 43:
                    case 47:
                    case 48:
                        return false;

                    case 8:
                    case 12:
                    case 36:
                    case 40:
                        if (set.english)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }

                    default:
                        return true;
                }
            }

            /// <summary>
            /// Empties the undo history one peg at a time, moving parked pegs back into empty holes
            /// until none is left. Buttons are hidden and busy is set so no input interferes. Like
            /// undo and redo, it is dropped while busy, as when a jump is still running.
            /// </summary>
            public async void N_restart()
            {
                if (busy) { return; }
                // Scans start again at cell 0 and ordinal 0.
                ord = 0;
                empt = 0;
                restartOn = false;
                busy = true;
                undoOn = false;
                redoOn = false;
                menuOn = false;

                // Each Restart call places one peg; the final call, finding no empty hole, clears
                // the history and so ends this loop.
                while (_undo.Docount() != 0)
                {
                    await Restart();
                }
            }

            /// <summary>
            /// Refills the lowest empty hole with the lowest-numbered parked peg, so pegs return in
            /// ordinal order and need not land in their own holes. Example: with holes 10 and 24
            /// empty and pegs 17 and 24 parked, peg 17 fills hole 10 and peg 24 fills hole 24.
            /// </summary>
            async Task Restart()
            {
                pos.count = 0;
                // Non-hole cells hold -2 and are skipped like occupied ones; reaching cell 48, a
                // corner, means every hole is filled.
                while (emptyList[empt] != -1)
                {
                    if (empt < 48)
                        empt++;
                    else
                    {
                        ord = 0;
                        empt = 0;
                        // Board complete: buttons come back, busy is released, a new opening
                        // removal is expected, and both histories are emptied so N_restart's loop
                        // stops.
                        Enable_Restart();
                        busy = false;
                        firstPeg = true;
                        jumpFrom = jumpTo = -1;

                        while (_undo.Docount() != 0) { _undo.RemoveFirst(); }
                        while (_redo.Docount() != 0) { _redo.RemoveFirst(); }
                        return;
                    }
                }
                // Non-hole entries of myBoard keep the struct default pegPosition of 0, so only
                // parked pegs stop this scan.
                while (myBoard[ord].pegPosition != -2)
                {
                    if (ord < 48)
                        ord++;
                }

                if (myBoard[ord].pegPosition == -2)
                {
                    // Not awaited: the 100 ms delay staggers the pegs, so several can be in flight
                    // at once.
                    Move_Tile(-2, empt, ord);
                    await Task.Delay(100);
                    myBoard[ord].pegPosition = empt;
                    emptyList[empt] = ord;
                    if (ord < 48)
                        ord++;
                }
            }

            /// <summary>
            /// Shows the restart and menu buttons again; undo and redo stay hidden because the
            /// histories are cleared right after.
            /// </summary>
            void Enable_Restart()
            {
                restartOn = true;
                menuOn = true;
                aText = PegSolnls.GetString(30, PegSolnls.curLanguage);
                Invalidate();
            }
        }
    }
}
