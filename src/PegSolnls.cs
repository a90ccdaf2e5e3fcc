/*
 * GetString takes an id and a language code. It looks the code up in the languages map and then
 * the id in that language's table, and it falls back to the English table when either lookup
 * fails. curLanguage is the code the screens pass in, and Setup changes it when its settings are
 * saved. Ids are sparse, and English is the one table that must hold every id a caller asks for.
 */
using System.Collections.Generic;

namespace ZenreZo.Droid
{
    /// <summary>
    /// The game's string table, by id, in each language of languageList. A text that a language
    /// does not have is taken from English.
    /// </summary>
    public class PegSolnls
    {
        /// <summary>
        /// Mutable and shared by every screen; a code that is not in languages makes every lookup
        /// give English.
        /// </summary>
        public static string curLanguage = "EN";
        /// <summary>
        /// Order matters: Setup shows these codes in its spinner in this order and maps the
        /// selected position back through this array, so position 0 is EN and position 1 is FR.
        /// </summary>
        public static readonly string[] languageList = { "EN", "FR" };
        /// <summary>
        /// Counted from languageList, so it is 2 here and follows the list when a code is added.
        /// </summary>
        public static readonly int numberOfLanguages = languageList.Length;

        /// <summary>
        /// Text 42 holds a {0} slot for a format argument. Texts 117 to 136 each end in a space or
        /// are a single space, so they read as one text when put end to end.
        /// </summary>
        static readonly Dictionary<int, string> english = new Dictionary<int, string>
        {
            { 0, "Print" },
            { 2, "Yes" },
            { 3, "No" },
            { 29, "Play on: tap a peg to jump" },
            { 30, "Tap a peg to remove it and start" },
            { 33, "English board (33 holes)" },
            { 38, "European board (37 holes)" },
            { 42, "First peg removed: {0}" },
            { 43, "Nothing to print: no move yet" },
            { 44, "Moves:" },
            { 45, "Pegs left:" },
            { 60, "Choose the target hole" },
            { 78, "Do you want to quit the game?" },
            { 79, "Quit" },
            { 117, "Peg Solitaire. " },
            { 118, "Copyright (c) the authors of Peg Solitaire. " },
            { 119, "The game is free of charge for personal use. " },
            { 120, "It is provided \"as is\", without warranty of any kind, express or implied. " },
            { 121, "In no event shall the authors be liable for any claim, damages or other liability " },
            { 122, "arising from the use of the game. " },
            { 123, "The game keeps its settings on this device. " },
            { 124, "It collects no personal data and sends nothing over the network. " },
            { 125, "Printing goes through the Android print service. " },
            { 126, "Rules: remove one peg to start, then jump a peg over its neighbour into an empty hole; the jumped peg leaves the board. " },
            { 127, "The aim is to leave as few pegs as possible, best a single one in the centre." },
            { 128, " " }, { 129, " " }, { 130, " " }, { 131, " " }, { 132, " " },
            { 133, " " }, { 134, " " }, { 135, " " }, { 136, " " },
            { 191, "License information" },
            { 215, "Printed on:" },
            { 216, "Setup" },
            { 217, "Stone pegs" },
            { 218, "Language" },
            { 219, "Animation time (ms)" },
            { 220, "OK" },
            { 221, "Cancel" },
        };

        /// <summary>
        /// Lacks 220 and 128 to 136, so French gets the English OK and the English blank entries.
        /// </summary>
        static readonly Dictionary<int, string> french = new Dictionary<int, string>
        {
            { 0, "Imprimer" },
            { 2, "Oui" },
            { 3, "Non" },
            { 29, "Continuez : touchez un pion pour sauter" },
            { 30, "Touchez un pion pour le retirer et commencer" },
            { 33, "Plateau anglais (33 trous)" },
            { 38, "Plateau européen (37 trous)" },
            { 42, "Premier pion retiré : {0}" },
            { 43, "Rien à imprimer : aucun coup joué" },
            { 44, "Coups :" },
            { 45, "Pions restants :" },
            { 60, "Choisissez le trou d'arrivée" },
            { 78, "Voulez-vous quitter le jeu ?" },
            { 79, "Quitter" },
            { 117, "Solitaire. " },
            { 118, "Copyright (c) les auteurs de Solitaire. " },
            { 119, "Le jeu est gratuit pour un usage personnel. " },
            { 120, "Il est fourni « tel quel », sans garantie d'aucune sorte, expresse ou implicite. " },
            { 121, "En aucun cas les auteurs ne pourront être tenus responsables d'une réclamation, d'un dommage ou d'une autre responsabilité " },
            { 122, "découlant de l'usage du jeu. " },
            { 123, "Le jeu garde ses réglages sur cet appareil. " },
            { 124, "Il ne recueille aucune donnée personnelle et n'envoie rien sur le réseau. " },
            { 125, "L'impression passe par le service d'impression d'Android. " },
            { 126, "Règles : retirez un pion pour commencer, puis faites sauter un pion par-dessus son voisin dans un trou vide ; le pion sauté quitte le plateau. " },
            { 127, "Le but est de laisser le moins de pions possible, au mieux un seul au centre." },
            { 191, "Informations de licence" },
            { 215, "Imprimé le :" },
            { 216, "Réglages" },
            { 217, "Pions en pierre" },
            { 218, "Langue" },
            { 219, "Durée de l'animation (ms)" },
            { 221, "Annuler" },
        };

        static readonly Dictionary<string, Dictionary<int, string>> languages = new Dictionary<string, Dictionary<int, string>>
        {
            { "EN", english },
            { "FR", french },
        };

        /// <summary>
        /// Trace: GetString(220, "FR") finds the French table but no 220 in it, and returns the
        /// English "OK". GetString(29, "DE") finds no DE table and returns the English text for 29.
        /// </summary>
        public static string GetString(int id, string language)
        {
            if (languages.TryGetValue(language, out Dictionary<int, string> texts) && texts.TryGetValue(id, out string text))
            {
                return text;
            }
            // An id that English lacks, such as 1, throws KeyNotFoundException here; a null
            // language already throws ArgumentNullException in TryGetValue above.
            return english[id];
        }
    }
}
