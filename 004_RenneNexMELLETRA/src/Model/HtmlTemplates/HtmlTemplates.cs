/*
 * Reads seven HTML templates that are embedded in the assembly as resources, loads each into a
 * string once in the constructor, and hands them out through read-only properties. Callers
 * normally go through the lazily created Instance, so the resources are read on first access and
 * the same strings are reused afterwards. The strings are returned exactly as read, with no
 * substitution done here.
 */
using System;
using System.IO;
using System.Reflection;

namespace RenneNex.MELLETRA.Model.HtmlTemplates
{

    public class HtmlTemplates
    {
        //singleton pattern
        private static HtmlTemplates instance;
        //idem

        private string trefwoord;
        /// <summary>
        /// Each field holds one whole template text and is set only by the constructor, so the
        /// values do not change after construction.
        /// </summary>
        private string blok;
        private string header;
        private string footer;
        private string rssTemplateOverall;
        private string rssTemplateItem;
        private string rssBarkerTemplateItem;

        /// <summary>
        /// Reads every resource in turn; a wrong resource name makes GetManifestResourceStream
        /// return null, the StreamReader constructor then throws, and the catch below rethrows it.
        /// </summary>
        public HtmlTemplates()
        {
            try
            {
                // The names are looked up in the assembly that holds this class, so the templates
                // must be compiled into that same assembly under these exact names.
                Assembly asm = Assembly.GetExecutingAssembly();

                //trefwoord
                System.IO.StreamReader reader = new StreamReader(asm.GetManifestResourceStream("RenneNex.MELLETRA.Model.HtmlTemplates.prive_trefwoord.htm"));
                trefwoord = reader.ReadToEnd();
                reader.Close();
                //blok 
                reader = new StreamReader(asm.GetManifestResourceStream("RenneNex.MELLETRA.Model.HtmlTemplates.prive_blok.htm"));
                blok = reader.ReadToEnd();
                reader.Close();
                //header
                reader = new StreamReader(asm.GetManifestResourceStream("RenneNex.MELLETRA.Model.HtmlTemplates.prive_header.htm"));
                header = reader.ReadToEnd();
                reader.Close();
                //footer
                reader = new StreamReader(asm.GetManifestResourceStream("RenneNex.MELLETRA.Model.HtmlTemplates.prive_footer.htm"));
                footer = reader.ReadToEnd();
                reader.Close();
                //rss feed
                reader = new StreamReader(asm.GetManifestResourceStream("RenneNex.MELLETRA.Model.HtmlTemplates.rssTemplateOverall.htm"));
                rssTemplateOverall = reader.ReadToEnd();
                reader.Close();
                reader = new StreamReader(asm.GetManifestResourceStream("RenneNex.MELLETRA.Model.HtmlTemplates.rssTemplateItem.htm"));
                rssTemplateItem = reader.ReadToEnd();
                reader.Close();
                reader = new StreamReader(asm.GetManifestResourceStream("RenneNex.MELLETRA.Model.HtmlTemplates.rssBarkerTemplateItem.htm"));
                rssBarkerTemplateItem = reader.ReadToEnd();
                reader.Close();
            }
            catch (System.Exception ex)
            {
                // Every failure is rethrown as a plain Exception whose message carries the
                // original exception's text, so callers cannot catch the original type.
                throw new System.Exception("Fout: " + ex);
            }
        }

        public static HtmlTemplates Instance
        {
            get
            {
                // The first read constructs the instance and loads all templates; later reads
                // return that same object.
                if (instance == null)
                {
                    instance = new HtmlTemplates();
                }
                return instance;
            }
        }

        public string PriveHeader
        {
            get { return header; }
        }

        public string PriveFooter
        {
            get { return footer; }
        }

        public string PriveTrefwoord
        {
            get { return trefwoord; }
        }

        public string PriveBlok
        {
            get { return blok; }
        }

        public string RssTemplateOverall
        {
            get { return rssTemplateOverall; }
        }

        public string RssTemplateItem
        {
            get { return rssTemplateItem; }
        }

        public string RssBarkerTemplateItem
        {
            get { return rssBarkerTemplateItem; }
        }
    }
}
