/*
 * Carries one search request: the pattern, whether it comes from autocomplete, and the dictionary
 * it targets; HasJokers can be set only from within this assembly.
 */
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
 
namespace RenneNex.MELLETRA.Model.MELLETRAArgument
{
    public class SearchArgument
    {
        public string Pattern;
        internal bool HasJokers;

        public SearchArgument(string pattern,bool isautocompletesearch)
        {
            this.Pattern = pattern;
            this.isAutoCompleteSearch = isautocompletesearch;
        }
        public IVDEWDictionary CurrentDictionary { get; set; }
        public bool isAutoCompleteSearch { get; set; }
    }

}
