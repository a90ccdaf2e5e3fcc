/*
 * Holds settings as public mutable fields with defaults and no logic, so any holder of an instance
 * reads and writes them directly.
 */
namespace ZenreZo.Droid
{
    public  class PegsolSet
    {
        public bool english = false;    //flag
        public bool IsMobile = false;    //flag
        public bool firstRun = true;  //flag
        public string language = "FR";
        public int duration = 500;
        public bool mouseKeyboard = true;    //flag
        public bool zoom = true;    //flag
        public bool portrait = true;    //flag
        public bool stoneBalls = true;          //flag
    }



}
