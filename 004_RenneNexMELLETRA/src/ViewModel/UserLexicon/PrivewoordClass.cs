/*
 * Represents one user lexicon entry: a keyword, a word class from Woordsoorten and an ordered list
 * of Blok items. Blocks are added, read and removed by index; an out-of-range index returns null
 * or is ignored. Entries sort by keyword through TorromexCompare.CompareSensitive, and
 * Privewoord_values_copy fills one entry from another using new Blok objects.
 */
using System;
using System.Collections.Generic;

using RenneNex.MELLETRA.Repository.Torromex;

using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.Model;
namespace RenneNex.MELLETRA.ViewModel.UserLexicon
{
    public class Privewoord : IComparable
    {
        /// <summary>
        /// Stores the given list itself, so changes made through AddBlok or RemoveBlokAt also show
        /// in the caller's list.
        /// </summary>
        public Privewoord(String trefwoord, Woordsoorten woordsoort, List<Blok> blokken)
        {
            this.trefwoord = trefwoord;
            this.woordsoort = woordsoort;
            this.blokken = blokken;
        }

        /// <summary>
        /// Starts empty, with a blank keyword, word class geen and no blocks, so AddBlok works at
        /// once.
        /// </summary>
        public Privewoord()
        {
            this.trefwoord = "";
            this.woordsoort = Woordsoorten.geen;
            this.blokken = new List<Blok>();
        }

        public String Trefwoord
        {
            get
            {
                return this.trefwoord;
            }
            set
            {
                this.trefwoord = value;
            }
        }

        public Woordsoorten Woordsoort
        {
            get
            {
                return this.woordsoort;
            }
            set
            {
                this.woordsoort = value;
            }
        }

        public void AddBlok(Blok blok)
        {
            this.blokken.Add(blok);
        }

        public Blok BlokAt(int index)
        {
            if (index >= 0 && index < this.NoBloks)
                return this.blokken[index];
            else
                return null;
        }

        public void RemoveBlokAt(int index)
        {
            if (index >= 0 && index < this.NoBloks)
                this.blokken.RemoveAt(index);
        }

        public int NoBloks
        {
            get
            {
                return this.blokken.Count;
            }
        }

        /// <summary>
        /// Works only on its two arguments, not on this. pw1's existing blocks are kept, and pw2's
        /// are appended after them as new Blok objects with their three values copied, so setting a
        /// property on a copied block leaves pw2's block unchanged.
        /// </summary>
        public void Privewoord_values_copy(Privewoord pw1, Privewoord pw2)
        {
            pw1.Trefwoord = pw2.Trefwoord;
            pw1.Woordsoort = pw2.Woordsoort;
            for (int i = 0; i < pw2.NoBloks; i++)
            {
                Blok b = new Blok();
                Blok bFrom = pw2.BlokAt(i);
                b.Vertaling = bFrom.Vertaling;
                b.VertalingVoorbeeld = bFrom.VertalingVoorbeeld;
                b.Voorbeeld = bFrom.Voorbeeld;
                pw1.AddBlok(b);
            }
        }

        private String trefwoord;
        private Woordsoorten woordsoort;
        private List<Blok> blokken;

        public enum Woordsoorten
        {
            zelfstandigNaamwoord = 0,
            bijvoegelijkNaamwoord = 1,
            werkwoord = 2,
            voornaamwoord = 3,
            bijwoord = 4,
            telwoordOfLidwoord = 5,
            voorzetsel = 6,
            voegwoord = 7,
            tussenwerpsel = 8,
            geen = 9
        }

        /// <summary>
        /// obj must be a Privewoord, since any other type throws InvalidCastException on the cast.
        /// </summary>
        public int CompareTo(object obj)
        {
            Privewoord other = (Privewoord)obj;
            return TorromexCompare.CompareSensitive(this.Trefwoord, other.Trefwoord, true);
        }
    }
}
