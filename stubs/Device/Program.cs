// The runner: a stand-in for an Android phone (not Android itself). It starts the app's launcher
// on a screen of the given size and takes one command a line from standard input:
//   tap X Y | back | yes | no | click ID | set ID VALUE | show | screen FILE.png | wait MS | quit
// Options: --size WxH (default 1080x1920), --data DIR (default ./phone-data); LANG sets the UI culture.
using System;
using System.Reflection;
using Android.StandIn;

int width = 1080, height = 1920;
string data = "phone-data";
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--size":
            string[] size = args[i + 1].Split('x');
            width = int.Parse(size[0]);
            height = int.Parse(size[1]);
            break;
        case "--data":
            data = args[i + 1];
            break;
        default:
            Console.Error.WriteLine("options: --size WxH --data DIR");
            return 2;
    }
}

try
{
    Phone.Start(Assembly.Load("PegSolitaire"), width, height, data);
    string line;
    while (!Phone.Closed && (line = Console.ReadLine()) != null)
    {
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string Word(int i) => i < words.Length ? words[i] : throw new MistakeException(words[0] + ": a word is missing");
        float Number(int i) => float.TryParse(Word(i), out float n) ? n : throw new MistakeException(words[0] + ": '" + words[i] + "' is not a number");
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "": break;
                case "tap": Phone.Tap(Number(1), Number(2)); break;
                case "back": Phone.Back(); break;
                case "yes": Phone.Answer(true); break;
                case "no": Phone.Answer(false); break;
                case "click": Phone.Click(Word(1)); break;
                case "set": Phone.Set(Word(1), words.Length > 2 ? words[2] : ""); break;
                case "show": Phone.Show().ForEach(Console.WriteLine); break;
                case "screen": Phone.SaveScreen(Word(1)); Console.WriteLine("screen: " + words[1]); break;
                case "wait": Phone.Wait((int)Number(1)); break;
                case "quit": return 0;
                default: Console.WriteLine("commands: tap X Y, back, yes, no, click ID, set ID VALUE, show, screen FILE.png, wait MS, quit"); break;
            }
        }
        catch (MistakeException mistake)
        {
            Console.WriteLine(mistake.Message);
        }
    }
    return 0;
}
catch (Exception e)
{
    Console.WriteLine("crash: " + e);
    return 1;
}
