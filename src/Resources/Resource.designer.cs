// Generated from the resources by aapt (R.java), as Xamarin.Android keeps it: one constant for each resource.
namespace ZenreZo.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int brightyellow = 0x7f020000;
            public const int brightyellow_s = 0x7f020001;
            public const int brightyellowtwo = 0x7f020002;
            public const int brightyellowtwo_s = 0x7f020003;
            public const int brown = 0x7f020004;
            public const int brown_s = 0x7f020005;
            public const int but_about = 0x7f020006;
            public const int but_camera = 0x7f020007;
            public const int but_fastforward = 0x7f020008;
            public const int but_fastrewind = 0x7f020009;
            public const int but_force_close = 0x7f02000a;
            public const int but_menu = 0x7f02000b;
            public const int but_restart = 0x7f02000c;
            public const int but_setup = 0x7f02000d;
            public const int darkbrown = 0x7f02000e;
            public const int darkcyan = 0x7f02000f;
            public const int darkcyan_s = 0x7f020010;
            public const int darkerblue = 0x7f020011;
            public const int darkerblue_s = 0x7f020012;
            public const int darkergreen = 0x7f020013;
            public const int darkergreen_s = 0x7f020014;
            public const int darkerpink = 0x7f020015;
            public const int darkerpink_s = 0x7f020016;
            public const int deeppurple = 0x7f020017;
            public const int deeppurple_s = 0x7f020018;
            public const int marble = 0x7f020019;
            public const int orange = 0x7f02001a;
            public const int orangebrown = 0x7f02001b;
            public const int pegsol_english = 0x7f02001c;
            public const int pegsol_euro = 0x7f02001d;
            public const int plum = 0x7f02001e;
            public const int plum2 = 0x7f02001f;
            public const int plum2_s = 0x7f020020;
            public const int plum_s = 0x7f020021;
            public const int purple = 0x7f020022;
            public const int purple0 = 0x7f020023;
            public const int purple0_s = 0x7f020024;
            public const int purple2 = 0x7f020025;
            public const int purple2_s = 0x7f020026;
            public const int purple3 = 0x7f020027;
            public const int purple3_s = 0x7f020028;
            public const int purple_s = 0x7f020029;
            public const int red = 0x7f02002a;
            public const int red_s = 0x7f02002b;
            public const int rust = 0x7f02002c;
            public const int rust2 = 0x7f02002d;
            public const int rust2_s = 0x7f02002e;
            public const int rust_s = 0x7f02002f;
            public const int salmon = 0x7f020030;
            public const int salmon_s = 0x7f020031;
            public const int salmonpink = 0x7f020032;
            public const int salmonpink2 = 0x7f020033;
            public const int salmonpink2_s = 0x7f020034;
            public const int salmonpink_s = 0x7f020035;
            public const int shadow = 0x7f020036;
            public const int teal = 0x7f020037;
            public const int teal2 = 0x7f020038;
            public const int teal2_s = 0x7f020039;
            public const int teal3 = 0x7f02003a;
            public const int teal3_s = 0x7f02003b;
            public const int teal_s = 0x7f02003c;
            public const int white = 0x7f02003d;
            public const int white_s = 0x7f02003e;
            public const int whitepink = 0x7f02003f;
            public const int whitepink_s = 0x7f020040;
            public const int whitesmoke = 0x7f020041;
            public const int whitesmoke_s = 0x7f020042;
            public const int yellow = 0x7f020043;
            public const int yellow0 = 0x7f020044;
            public const int yellow02 = 0x7f020045;
            public const int yellow022 = 0x7f020046;
            public const int yellow022_s = 0x7f020047;
            public const int yellow02_s = 0x7f020048;
            public const int yellow03 = 0x7f020049;
            public const int yellow03_s = 0x7f02004a;
            public const int yellow04 = 0x7f02004b;
            public const int yellow04_s = 0x7f02004c;
            public const int yellow05 = 0x7f02004d;
            public const int yellow05_s = 0x7f02004e;
            public const int yellow06 = 0x7f02004f;
            public const int yellow06_s = 0x7f020050;
            public const int yellow0_s = 0x7f020051;
            public const int yellow1_s = 0x7f020052;
            public const int yellow2 = 0x7f020053;
            public const int yellow2_s = 0x7f020054;
        }
        public partial class Id
        {
            public const int HelpText = 0x7f060000;
            public const int LastMove = 0x7f060002;
            public const int Version = 0x7f06000f;
            public const int cancelButton = 0x7f060013;
            public const int captionDateTime = 0x7f060010;
            public const int captionShopping = 0x7f060011;
            public const int duration = 0x7f06001a;
            public const int durationLabel = 0x7f060019;
            public const int english = 0x7f060014;
            public const int european = 0x7f060015;
            public const int l1 = 0x7f060008;
            public const int l2 = 0x7f060009;
            public const int l3 = 0x7f06000a;
            public const int l4 = 0x7f06000b;
            public const int l5 = 0x7f06000c;
            public const int l6 = 0x7f06000d;
            public const int l7 = 0x7f06000e;
            public const int language = 0x7f060018;
            public const int languageLabel = 0x7f060017;
            public const int moveNumber = 0x7f060007;
            public const int moves = 0x7f060003;
            public const int movesList = 0x7f060004;
            public const int okButton = 0x7f06001b;
            public const int pegsLeft = 0x7f060005;
            public const int pegsLeftList = 0x7f060006;
            public const int printButton = 0x7f060012;
            public const int stoneBalls = 0x7f060016;
            public const int svPrint = 0x7f060001;
        }
        public partial class Layout
        {
            public const int License = 0x7f040000;
            public const int PRT = 0x7f040001;
            public const int Setup = 0x7f040002;
        }
        public partial class Mipmap
        {
            public const int ic_launcher = 0x7f030000;
        }
        public partial class String
        {
            public const int app_name = 0x7f050000;
        }
    }
}
