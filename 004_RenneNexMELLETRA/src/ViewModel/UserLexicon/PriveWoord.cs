/*
 * Holds one private dictionary word: its Trefwoord, its Woordsoort and an ordered list of Blok
 * entries reached by index. Index access is bounds-checked and returns null or does nothing
 * outside the range, and words sort by Trefwoord through TorromexCompare.
 */
using System;
using System.Collections.Generic;
using RenneNex.MELLETRA.Model.UserLexicon;

namespace RenneNex.MELLETRA.ViewModel.UserLexicon
{
    public sealed class PriveWoord : IComparable
    {
        private List<Blok> _blokken;

        public PriveWoord()
        {
            Trefwoord = string.Empty;
            Woordsoort = WoordSoorten.geen;
            _blokken = new List<Blok>();
        }

        public PriveWoord(string trefwoord, WoordSoorten woordsoort, List<Blok> blokken)
        {
            Trefwoord = trefwoord;
            Woordsoort = woordsoort;
            // Keeps the passed list itself, so the caller and this word share it; a null list
            // makes NoBloks and every block access throw later.
            _blokken = blokken;
        }

        public PriveWoord(string trefwoord, WoordSoorten woordsoort)
            : this(trefwoord, woordsoort, new List<Blok>())
        {
        }

        public string Trefwoord
        {
            get;
            set;
        }

        public WoordSoorten Woordsoort
        {
            get;
            set;
        }

        public int NoBloks
        {
            get { return _blokken.Count; }
        }


        public void AddBlok(Blok blok)
        {
            _blokken.Add(blok);
        }

        public Blok BlokAt(int index)
        {
            // Example: with two blocks, indices 0 and 1 return entries, while 2 or -1 return null.
            if (index >= 0 && index < NoBloks)
            {
                return _blokken[index];
            }
            return null;
        }

        public void RemoveBlokAt(int index)
        {
            if (index >= 0 && index < NoBloks)
            {
                _blokken.RemoveAt(index);
            }
        }

        //copy privewoord, maps between ef dataobject en uiobject
        public void Privewoord_values_copy(PriveWoord pw1, PriveWoord pw2)
        {
            // Copies from pw2 into pw1 and ignores the instance it is called on. Blocks are
            // appended as new Blok objects carrying only the three copied fields, so pw1's
            // existing blocks remain and later edits to pw2's blocks do not reach pw1.
            pw1.Trefwoord = pw2.Trefwoord;
            pw1.Woordsoort = pw2.Woordsoort;

            Blok b;
            for (int i = 0; i < pw2.NoBloks; i++)
            {
                b = new Blok();
                Blok bFrom = pw2.BlokAt(i);
                b.Vertaling = bFrom.Vertaling;
                b.VertalingVoorbeeld = bFrom.VertalingVoorbeeld;
                b.Voorbeeld = bFrom.Voorbeeld;
                pw1.AddBlok(b);
            }
        }
        #region IComparable Members

        public int CompareTo(object obj)
        {
            // A non-PriveWoord argument throws InvalidCastException here, and a null argument
            // throws when other.Trefwoord is read.
            PriveWoord other = (PriveWoord)obj;

            return TorromexCompare.CompareSensitive(Trefwoord, other.Trefwoord, true);
        }

        #endregion
    }
}
