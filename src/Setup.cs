/*
 * OnCreate copies the current settings from MainActivity.set into the controls, with their texts
 * in the current language. OkClicked first notes whether the board or the peg style differs from
 * the stored value. It then writes all four settings back to that object and to the preferences
 * file, and resets MainActivity's shared game state according to what changed before closing the
 * screen. Cancel only closes, so nothing in MainActivity is touched.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace ZenreZo.Droid
{
    /// <summary>
    /// Settings screen: board, peg style, language and animation time. OK saves them under the
    /// preference names that MainActivity.OnCreate reads and applies them to the running game;
    /// Cancel and Back leave everything as it was.
    /// </summary>
    [Activity(Label = "Setup")]
    public class Setup : Activity
    {
        RadioButton english;
        CheckBox stoneBalls;
        Spinner language;
        EditText duration;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Setup);
            Window.AddFlags(WindowManagerFlags.Fullscreen);
            // Clearing ForceNotFullscreen keeps that flag from overriding the full-screen flag
            // just added.
            Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            this.Title = PegSolnls.GetString(216, PegSolnls.curLanguage);
            english = FindViewById<RadioButton>(Resource.Id.english);
            english.Text = PegSolnls.GetString(33, PegSolnls.curLanguage);
            // Both radio buttons take their state from the one english flag, so exactly one of
            // them starts checked.
            english.Checked = MainActivity.set.english;
            RadioButton european = FindViewById<RadioButton>(Resource.Id.european);
            european.Text = PegSolnls.GetString(38, PegSolnls.curLanguage);
            european.Checked = !MainActivity.set.english;

            stoneBalls = FindViewById<CheckBox>(Resource.Id.stoneBalls);
            stoneBalls.Text = PegSolnls.GetString(217, PegSolnls.curLanguage);
            stoneBalls.Checked = MainActivity.set.stoneBalls;

            FindViewById<TextView>(Resource.Id.languageLabel).Text = PegSolnls.GetString(218, PegSolnls.curLanguage);
            language = FindViewById<Spinner>(Resource.Id.language);
            language.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, PegSolnls.languageList);
            // The spinner positions match languageList indexes because the adapter was built from
            // that same array.
            language.SetSelection(Array.IndexOf(PegSolnls.languageList, MainActivity.set.language));

            FindViewById<TextView>(Resource.Id.durationLabel).Text = PegSolnls.GetString(219, PegSolnls.curLanguage);
            duration = FindViewById<EditText>(Resource.Id.duration);
            duration.Text = MainActivity.set.duration.ToString();

            Button okButton = FindViewById<Button>(Resource.Id.okButton);
            okButton.Text = PegSolnls.GetString(220, PegSolnls.curLanguage);
            okButton.Click += OkClicked;
            Button cancelButton = FindViewById<Button>(Resource.Id.cancelButton);
            cancelButton.Text = PegSolnls.GetString(221, PegSolnls.curLanguage);
            cancelButton.Click += (sender, e) => Finish();
        }

        private void OkClicked(object sender, EventArgs e)
        {
            PegsolSet set = MainActivity.set;
            // Both comparisons must run before the assignments below; run afterwards, they would
            // always be false.
            bool boardChanged = set.english != english.Checked;
            bool ballsChanged = set.stoneBalls != stoneBalls.Checked;

            set.english = english.Checked;
            set.stoneBalls = stoneBalls.Checked;
            set.language = PegSolnls.languageList[language.SelectedItemPosition];
            PegSolnls.curLanguage = set.language;
            // The field takes digits only, as its number input type does on the phone.
            if (int.TryParse(duration.Text, NumberStyles.None, CultureInfo.InvariantCulture, out int ms))
            {
                // A failed parse keeps the old duration. NumberStyles.None rejects a sign, spaces
                // and separators, so "-5", " 300", "1,000" and an empty field all fail, as does a
                // value above int.MaxValue.
                set.duration = ms;
            }

            ISharedPreferencesEditor editor = Application.Context.GetSharedPreferences("PegSolitaire", FileCreationMode.Private).Edit();
            editor.PutBoolean("english", set.english);
            editor.PutBoolean("stoneBalls", set.stoneBalls);
            editor.PutString("language", set.language);
            editor.PutInt("duration", set.duration);
            editor.Commit();

            // New peg images: OnDraw makes each peg's bitmap again where the peg stands.
            if (ballsChanged)
            {
                ((MainActivity.GameView)MainActivity.myView).CreateBitmaps();
                for (int i = 0; i < 49; i++)
                {
                    MainActivity.myBoard[i].peg = null;
                }
                MainActivity.ballsChanged = true;
            }

            // A new board starts a new game: OnDraw sets every peg of the new board in its hole.
            if (boardChanged)
            {
                for (int i = 0; i < 49; i++)
                {
                    MainActivity.myBoard[i].peg = null;
                    MainActivity.emptyList[i] = -2;
                }
                // Each loop runs until RemoveFirst returns false, which empties the undo and redo
                // lists.
                while (MainActivity._undo.RemoveFirst()) { }
                while (MainActivity._redo.RemoveFirst()) { }
                MainActivity.undoOn = false;
                MainActivity.redoOn = false;
                MainActivity.pos.count = 0;
                MainActivity.firstPeg = true;
                // This block runs after the peg-style block, so when both changed it clears the
                // flag that block set and the new game takes over.
                MainActivity.ballsChanged = false;
            }
            Finish();
        }
    };
};
