/*
 * Turns a dataset's feature XML into the settings of one DictionaryElement. ReadFeatureXml walks
 * the top-level child elements of curDataset.FeatureXml and hands each known one to a reader for
 * the searchers, the auto-completion searcher, the icon, the filters, the article view or the
 * title; any other name is skipped. The readers all fill in the DictionaryElement passed down from
 * ReadFeatureXml, so later elements overwrite or extend what earlier ones set. For a "searchers"
 * element, ReadSearcher runs first and ReloadSmartMatch then rebuilds each smartmatch entry, so
 * both must build the same path to a .lex resource. GetAttribute returns an empty string for a
 * missing attribute, and numbers are parsed with XmlConvert or with the invariant culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.Repository.Ini;

namespace RenneNex.MELLETRA.ViewModel.Readers
{
    /// <summary>
    /// Reads the feature.xml and its resources.
    /// </summary>
    sealed class FeatureXmlReader
    {
        /// <summary>
        /// Read the feature.xml.
        /// </summary>
        /// <param name="curDataset">The current dataset from the dictionary.</param>
        /// <param name="dictionarySetting">The dictionary settings from the dictionary.</param>
        internal void ReadFeatureXml(Dataset curDataset, DictionaryElement dictionarySetting)
        {
            Trace.Instance.Verbose("FeatureXmlReader ReadFeatureXml {0}", curDataset.Name);

            // The version is copied before any child element is read; nothing in the loop below
            // changes it.
            dictionarySetting.Version = curDataset.Version;

            // Only direct children are dispatched, in document order, so a repeated element
            // overwrites the earlier one. For example, two "title" elements leave the text of the
            // second, and comment nodes and unknown names fall through the switch.
            foreach (XmlNode node in curDataset.FeatureXml.ChildNodes)
            {
                switch (node.Name)
                {
                    case "autoCompletionSearcher":
                        ReadAutoCompleteSearcher(node, dictionarySetting);
                        break;

                    case "icon":
                        ReadIcon(node, dictionarySetting);
                        break;

                    case "searchers":
                        // ReadSearcher adds every searcher and smartmatch entry; ReloadSmartMatch
                        // then walks the same node again and rebuilds each smartmatch entry, so
                        // these two calls must run in this order.
                        ReadSearcher(node, dictionarySetting);
                        ReloadSmartMatch(node, dictionarySetting);
                        break;

                    case "filter":
                        ReadFilters(node, dictionarySetting);
                        break;

                    case "article":
                        // SelectSingleNode takes only the first "view" child of the article
                        // element, and ReadArticle appends one new ArticleElement to Article from
                        // it.
                        ReadArticle(node.SelectSingleNode("view"), dictionarySetting);
                        // BaseDirectory is set on Article[0], not on the element just appended.
                        // With a FullPathName of C:\dicts\de\set.xml, Path.GetDirectoryName gives
                        // C:\dicts\de.
                        if (dictionarySetting.Article[0] != null)
                            dictionarySetting.Article[0].BaseDirectory = Path.GetDirectoryName(curDataset.FullPathName);
                        break;

                    case "title":
                        // GetAttribute returns "" when text is absent, so a title element without
                        // text replaces any earlier Text with an empty string.
                        dictionarySetting.Text = GetAttribute(node.Attributes, "text");
                        break;
                }
            }

            // Branded and License are copied only after all child elements have been read.
            dictionarySetting.Branded = curDataset.Branded;
            dictionarySetting.License = curDataset.License;
        }

        /// <summary>
        /// reload all smartmatches as true searchers
        /// </summary>
        /// <param name="xmlnode"></param>
        /// <param name="dsNewDic"></param>
        private void ReloadSmartMatch(XmlNode xmlnode, DictionaryElement dsNewDic)
        {
            Trace.Instance.Verbose("FeatureXmlReader ReloadSmartMatch");
            try
            {
                foreach (XmlNode node in xmlnode.ChildNodes)
                {
                    // Only smartmatch children are handled here; searcher entries that
                    // ReadSearcher added stay as they are.
                    if (node.Name == "smartmatch")
                    {
                        string text = GetAttribute(node.Attributes, "text");

                        // The text is passed to Searchers.Remove before the resource check. A
                        // smartmatch without a resource attribute therefore still goes through the
                        // Remove call but gets no new entry.
                        dsNewDic.Searchers.Remove(text);

                        if (node.Attributes.GetNamedItem("resource") != null)
                        {
                            // BaseURI is a file URI; its local path gives the feature file's folder.
                            string baseDirectory = Path.GetDirectoryName(new Uri(node.BaseURI).LocalPath);
                            const string resourceExtension = ".lex";
                            string fullName = baseDirectory + "\\" + GetAttribute(node.Attributes, "resource") + resourceExtension;
                            // The full path goes to the SearchSmartMatch constructor, while
                            // Resource below keeps only the bare attribute value, without folder
                            // or extension.
                            SearchSmartMatch sElement = new SearchSmartMatch(fullName);

                            sElement.Text = text;
                            sElement.Tooltip = GetAttribute(node.Attributes, "tooltip");
                            sElement.Resource = GetAttribute(node.Attributes, "resource");

                            // Order keeps its default when the attribute is absent. A value that
                            // is present but not an integer makes XmlConvert.ToInt32 throw
                            // FormatException.
                            if (node.Attributes.GetNamedItem("order") != null)
                            {
                                sElement.Order = XmlConvert.ToInt32(GetAttribute(node.Attributes, "order"));
                            }

                            // Only translation children are read. Each TranslationElement gets
                            // lang, text and tooltip, with "" for any that are missing.
                            foreach (XmlNode childNode in node.ChildNodes)
                            {
                                if (childNode.Name == "translation")
                                {
                                    TranslationElement trElement = new TranslationElement(
                                        GetAttribute(childNode.Attributes, "lang"),
                                        GetAttribute(childNode.Attributes, "text"),
                                        GetAttribute(childNode.Attributes, "tooltip"));

                                    sElement.Translation.Add(trElement);
                                }
                            }

                            // The final smartmatch entry reaches Searchers here. The entry
                            // ReadSearcher built for the same text was handed to Remove above.
                            dsNewDic.Searchers.Add(sElement);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other readers, this handler catches every exception type, not only
                // XmlException; it logs the message through Trace and throws again, so the caller
                // still sees the failure.
                Trace.Instance.Error(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Read the icons.
        /// </summary>
        /// <param name="xmlnode">The current node.</param>
        /// <param name="dsNewDic">The current dictionary.</param>
        private void ReadIcon(XmlNode xmlnode, DictionaryElement dsNewDic)
        {
            Trace.Instance.Verbose("FeatureXmlReader ReadIcon");
            try
            {
                // A new IconElement replaces dsNewDic.Icon on every call. With two icon elements
                // the last one wins, and attributes it lacks are not taken over from the first.
                IconElement iconElement = new IconElement();

                // Each attribute is copied only when present, so an absent one leaves the
                // IconElement's own initial value.
                if (xmlnode.Attributes.GetNamedItem("resource") != null)
                {
                    iconElement.Resource = GetAttribute(xmlnode.Attributes, "resource");
                }

                if (xmlnode.Attributes.GetNamedItem("series") != null)
                {
                    iconElement.Series = GetAttribute(xmlnode.Attributes, "series");
                }

                if (xmlnode.Attributes.GetNamedItem("language") != null)
                {
                    iconElement.Language = GetAttribute(xmlnode.Attributes, "language");
                }

                dsNewDic.Icon = iconElement;
            }
            catch(XmlException ex)
            {
                // Only XmlException is caught, logged and rethrown here; other exceptions pass
                // through without a Trace entry.
                Trace.Instance.Error(ex.Message);
                throw ex;
            }
        }
        
        /// <summary>
        /// Read a searcher at the dictionary.
        /// </summary>
        /// <param name="node">The current node.</param>
        /// <param name="dsCurrentDic">The current dictionary.</param>
        private void ReadSearcher(XmlNode node, DictionaryElement dsCurrentDic)
        {
            try
            {
                #region add searchers
                // Children other than searcher and smartmatch, such as comments, are skipped, and
                // entries are added in document order.
                foreach (XmlNode xnSearcher in node.ChildNodes)
                {
                    if (xnSearcher.Name == "searcher")
                    {
                        SearcherElement element = new SearcherElement();

                        // Text and Tooltip become "" when the attribute is absent.
                        element.Text = GetAttribute(xnSearcher.Attributes, "text");
                        Trace.Instance.Verbose("FeatureXmlReader ReadSearcher {0}", element.Text);

                        element.Tooltip = GetAttribute(xnSearcher.Attributes, "tooltip");

                        // Joker, Normal and Order are parsed with XmlConvert.ToInt32, so "3" gives
                        // 3 while "3.0" throws FormatException. That exception is not an
                        // XmlException, so the handler below does not log it.
                        if (xnSearcher.Attributes.GetNamedItem("joker") != null)
                        {
                            element.Joker = XmlConvert.ToInt32(GetAttribute(xnSearcher.Attributes, "joker"));
                        }

                        if (xnSearcher.Attributes.GetNamedItem("normal") != null)
                        {
                            element.Normal = XmlConvert.ToInt32(GetAttribute(xnSearcher.Attributes, "normal"));
                        }
                        if (xnSearcher.Attributes.GetNamedItem("order") != null)
                        {
                            element.Order = XmlConvert.ToInt32(GetAttribute(xnSearcher.Attributes, "order"));
                        }
                        if (xnSearcher.Attributes.GetNamedItem("initialsearch") != null)
                        {
                            // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", with
                            // surrounding whitespace allowed; a value such as "yes" throws
                            // FormatException.
                            element.Initialsearch = XmlConvert.ToBoolean(GetAttribute(xnSearcher.Attributes, "initialsearch"));
                        }
                        if (xnSearcher.Attributes.GetNamedItem("spaceconversion") != null)
                        {
                            element.Spaceconversion = XmlConvert.ToBoolean(GetAttribute(xnSearcher.Attributes, "spaceconversion"));
                        }

                        // Only translation and articleInitializationJavascript children are
                        // handled. With several articleInitializationJavascript children, the last
                        // one replaces the ArticleInitialization set by the earlier ones.
                        foreach (XmlNode xnSearcherChild in xnSearcher.ChildNodes)
                        {
                            if (xnSearcherChild.Name == "translation")
                            {
                                TranslationElement trElement = new TranslationElement(
                                    GetAttribute(xnSearcherChild.Attributes, "lang"),
                                    GetAttribute(xnSearcherChild.Attributes, "text"),
                                    GetAttribute(xnSearcherChild.Attributes, "tooltip"));

                                element.Translation.Add(trElement);
                            }
                            else if (xnSearcherChild.Name == "articleInitializationJavascript")
                            {
                                ReadArticleInitialization(xnSearcherChild, element);
                            }
                        }

                        dsCurrentDic.Searchers.Add(element);
                    }
                    else if (xnSearcher.Name == "smartmatch")
                    {
                        // A smartmatch without a resource attribute gets no entry here, and none
                        // in ReloadSmartMatch either.
                        if (xnSearcher.Attributes.GetNamedItem("resource") != null)
                        {
                            // Same folder as in ReloadSmartMatch; the two must stay in step, because
                            // the reload builds the final entry.
                            string baseDirectory = Path.GetDirectoryName(new Uri(xnSearcher.BaseURI).LocalPath);
                            const string resourceExtension = ".lex";
                            string fullName = baseDirectory + "\\" + GetAttribute(xnSearcher.Attributes, "resource") + resourceExtension;
                            SearchSmartMatch sElement = new SearchSmartMatch(fullName);
                           
                            sElement.Text = GetAttribute(xnSearcher.Attributes, "text");
                            sElement.Tooltip = GetAttribute(xnSearcher.Attributes, "tooltip");
                            sElement.Resource = GetAttribute(xnSearcher.Attributes, "resource");

                            if (xnSearcher.Attributes.GetNamedItem("order") != null)
                            {
                                sElement.Order = XmlConvert.ToInt32(GetAttribute(xnSearcher.Attributes, "order"));
                            }

                            foreach (XmlNode xnSmartMatchTranslation in xnSearcher.ChildNodes)
                            {
                                if (xnSmartMatchTranslation.Name == "translation")
                                {
                                    TranslationElement trElement = new TranslationElement(

                                        GetAttribute(xnSmartMatchTranslation.Attributes, "lang"),
                                        GetAttribute(xnSmartMatchTranslation.Attributes, "text"),
                                        GetAttribute(xnSmartMatchTranslation.Attributes, "tooltip"));

                                    sElement.Translation.Add(trElement);
                                }
                            }

                            // The entry is added in document order among the searchers;
                            // ReloadSmartMatch later passes its text to Searchers.Remove and adds
                            // a rebuilt entry.
                            dsCurrentDic.Searchers.Add(sElement);


                        }
                    }
                }
                #endregion
            }
            catch (XmlException ex)
            {
                // Only XmlException is logged and rethrown; a FormatException from the parses
                // above passes straight through without a Trace entry.
                Trace.Instance.Error(ex.Message);
                throw  ex;
            }
        }

        /// <summary>
        /// Read the article initialization for the searchers.
        /// </summary>
        /// <param name="xmlnode">The current node.</param>
        /// <param name="searcher">The searcher.</param>
        private void ReadArticleInitialization(XmlNode xmlnode, SearcherElement searcher)
        {
            Trace.Instance.Verbose("FeatureXmlReader ReadArticleInitialization");
            // Joker, Normal and Argument are kept as raw strings, unlike the integer Joker and
            // Normal on SearcherElement; only resultProperty is parsed.
            ArticleInitialization articleInit = new ArticleInitialization();

            if (xmlnode.Attributes.GetNamedItem("joker") != null)
            {
                articleInit.Joker = GetAttribute(xmlnode.Attributes, "joker");
            }

            if (xmlnode.Attributes.GetNamedItem("normal") != null)
            {
                articleInit.Normal = GetAttribute(xmlnode.Attributes, "normal");
            }

            if (xmlnode.Attributes.GetNamedItem("argument") != null)
            {
                articleInit.Argument = GetAttribute(xmlnode.Attributes, "argument");
            }

            if (xmlnode.Attributes.GetNamedItem("resultProperty") != null)
            {
                // A non-integer resultProperty makes XmlConvert.ToInt32 throw FormatException.
                // This method has no handler, and ReadSearcher catches only XmlException, so the
                // error reaches its caller unlogged.
                articleInit.ResultProperty = XmlConvert.ToInt32(GetAttribute(xmlnode.Attributes, "resultProperty"));
            }
            
            // Assigning replaces any ArticleInitialization the searcher already had.
            searcher.ArticleInitialization = articleInit;
        }

        /// <summary>
        /// Read the autosearcher.
        /// </summary>
        /// <param name="node">The current node.</param>
        /// <param name="dsCurrentDic">The current dictionary.</param>
        private void ReadAutoCompleteSearcher(XmlNode node, DictionaryElement dsCurrentDic)
        {
            Trace.Instance.Verbose("FeatureXmlReader ReadAutoCompleteSearcher");
            try
            {
                #region add autocompletion searcher
                // A new SearcherElement replaces AutoSearcher on each call. Only text, joker and
                // normal are read, so tooltip, order, the boolean flags and the translations keep
                // their initial values.
                SearcherElement element = new SearcherElement();

                element.Text = GetAttribute(node.Attributes, "text");


                // Joker and Normal are parsed the same way as in ReadSearcher: each is set only
                // when present and must be an integer.
                if (node.Attributes.GetNamedItem("joker") != null)
                {
                    element.Joker = XmlConvert.ToInt32(GetAttribute(node.Attributes, "joker"));
                }

                if (node.Attributes.GetNamedItem("normal") != null)
                {
                    element.Normal = XmlConvert.ToInt32(GetAttribute(node.Attributes, "normal"));
                }

                dsCurrentDic.AutoSearcher = element;
                #endregion
            }
            catch(XmlException ex)
            {
                Trace.Instance.Error(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Read the article at the dictionary.
        /// </summary>
        /// <param name="node">The current node.</param>
        /// <param name="dsCurrentDic">The current dictionary.</param>
        private void ReadArticle(XmlNode node, DictionaryElement dsCurrentDic)
        {
            // One ArticleElement is built per call and appended to Article only at the end, so if
            // any step throws, nothing is added.
            ArticleElement aeDicArticle = new ArticleElement();           
            try
            {
                #region add article
                
                // Relative names such as "translation" or "fontSize" in SelectNodes match only
                // direct children of the view node.
                if (node.Attributes.GetNamedItem("channel") != null)
                {
                   aeDicArticle.Channel = GetAttribute(node.Attributes, "channel");
                }

                if (node.Attributes.GetNamedItem("text") != null)
                {
                    aeDicArticle.Text = GetAttribute(node.Attributes, "text");
                }

		        foreach (XmlNode xnTranslation in node.SelectNodes("translation"))
                {
                    TranslationElement trElement = new TranslationElement(
                        GetAttribute(xnTranslation.Attributes, "lang"),
                        GetAttribute(xnTranslation.Attributes, "text"), 
                        GetAttribute(xnTranslation.Attributes, "tooltip"));

                    aeDicArticle.Translation.Add(trElement);
                }

                foreach (XmlNode articleLinkItem in node.SelectNodes("link/*"))
                {
                    AddLinkItem(articleLinkItem, aeDicArticle);
                }

                #region fontSize
                foreach (XmlNode fontSizeNode in node.SelectNodes("fontSize"))
                {
                    FontSizeElement fontSizeElement = new FontSizeElement();

                    if (fontSizeNode.Attributes.GetNamedItem("css") != null)
                    {
                        fontSizeElement.Css = fontSizeNode.Attributes.GetNamedItem("css").Value;
                    }

                    if (fontSizeNode.Attributes.GetNamedItem("size") != null)
                    {
                        // InvariantCulture makes "10.5" parse as 10.5 whatever the machine's
                        // culture; a value that is not a number throws FormatException.
                        fontSizeElement.Size = Convert.ToDouble(fontSizeNode.Attributes.GetNamedItem("size").Value, CultureInfo.InvariantCulture);
                        // A FontSize of 0 means it has not been set yet. The first size read
                        // becomes the dictionary's FontSize, and later sizes are replaced by it,
                        // so sizes "12" then "14" both end as 12. A size of "0" leaves FontSize at
                        // 0, so the next size still takes over.
                        if (dsCurrentDic.FontSize == 0)
                        {
                            dsCurrentDic.FontSize = fontSizeElement.Size;
                        }
                        else
                        {
                            fontSizeElement.Size = dsCurrentDic.FontSize;
                        }

                    }

                    if (fontSizeNode.Attributes.GetNamedItem("unit") != null)
                    {
                        fontSizeElement.Unit = fontSizeNode.Attributes.GetNamedItem("unit").Value;
                    }

                    // These translations are read from the fontSize node itself. The fold, unfold
                    // and selected-text loops below do the same with their own nodes.
                    foreach (XmlNode xnTranslation in fontSizeNode.SelectNodes("translation"))
                    {
                        TranslationElement trElement = new TranslationElement(
                            GetAttribute(xnTranslation.Attributes, "lang"),
                            GetAttribute(xnTranslation.Attributes, "text"),
                            GetAttribute(xnTranslation.Attributes, "tooltip"));

                        fontSizeElement.Translation.Add(trElement);
                    }

                    // With several fontSize nodes, only the last one is kept as Fontsize.
                    aeDicArticle.Fontsize = fontSizeElement;

                    // Every fontSize element, kept or not, subscribes dsCurrentDic.SetFontSize to
                    // its OnFontSizeChanged event.
                    fontSizeElement.OnFontSizeChanged += dsCurrentDic.SetFontSize;
                }
                #endregion

                #region context
                foreach (XmlNode foldContextNode in node.SelectNodes("foldContext"))
                {
                    FoldContextElement foldContextElement = new FoldContextElement();

                    // The text and javascript attributes are required here: they are read through
                    // .Value directly, so a missing one throws NullReferenceException, which the
                    // XmlException handler does not catch.
                    foldContextElement.Text = foldContextNode.Attributes.GetNamedItem("text").Value;
                    foldContextElement.Javascript = foldContextNode.Attributes.GetNamedItem("javascript").Value;
                    
                    foreach (XmlNode xnTranslation in foldContextNode.SelectNodes("translation"))
                    {
                        TranslationElement trElement = new TranslationElement(
                            GetAttribute(xnTranslation.Attributes, "lang"),
                            GetAttribute(xnTranslation.Attributes, "text"),
                            GetAttribute(xnTranslation.Attributes, "tooltip"));

                        foldContextElement.Translation.Add(trElement);
                    }

                    // As with fontSize, the last foldContext node is the one kept.
                    aeDicArticle.FoldContext = foldContextElement;
                }
                
                foreach (XmlNode unfoldContextNode in node.SelectNodes("unfoldContext"))
                {
                    // unfoldContext uses the same FoldContextElement type and the same required
                    // text and javascript attributes, but is stored in UnFoldContext.
                    FoldContextElement foldContextElement = new FoldContextElement();

                    foldContextElement.Text = unfoldContextNode.Attributes.GetNamedItem("text").Value;
                    foldContextElement.Javascript = unfoldContextNode.Attributes.GetNamedItem("javascript").Value;
                    
                    foreach (XmlNode xnTranslation in unfoldContextNode.SelectNodes("translation"))
                    {
                        TranslationElement trElement = new TranslationElement(
                            GetAttribute(xnTranslation.Attributes, "lang"),
                            GetAttribute(xnTranslation.Attributes, "text"),
                            GetAttribute(xnTranslation.Attributes, "tooltip"));

                        foldContextElement.Translation.Add(trElement);
                    }

                    aeDicArticle.UnFoldContext = foldContextElement;
                }
                #endregion

                #region selectedText
                foreach (XmlNode getSelectedTextNode in node.SelectNodes("getSelectedText"))
                {
                    GetSelectedTextElement getSelectedTextElement = new GetSelectedTextElement();

                    // The text and javascript attributes are required as in foldContext, and the
                    // last getSelectedText node is the one kept.
                    getSelectedTextElement.Text = getSelectedTextNode.Attributes.GetNamedItem("text").Value;
                    getSelectedTextElement.Javascript = getSelectedTextNode.Attributes.GetNamedItem("javascript").Value;

                    foreach (XmlNode xnTranslation in getSelectedTextNode.SelectNodes("translation"))
                    {
                        TranslationElement trElement = new TranslationElement(
                            GetAttribute(xnTranslation.Attributes, "lang"),
                            GetAttribute(xnTranslation.Attributes, "text"),
                            GetAttribute(xnTranslation.Attributes, "tooltip"));

                        getSelectedTextElement.Translation.Add(trElement);
                    }

                    aeDicArticle.GetSelectedTextElement = getSelectedTextElement;
                }
                #endregion


                foreach (XmlNode xnSearchInArticle in node.SelectNodes("searchInArticle"))
                {
                    SearchInArticleElement searchInArticleElement = new SearchInArticleElement();

                    // The normal and joker attributes are required, are stored as strings, and the
                    // last searchInArticle node is the one kept.
                    searchInArticleElement.Normal = xnSearchInArticle.Attributes.GetNamedItem("normal").Value;
                    searchInArticleElement.Joker = xnSearchInArticle.Attributes.GetNamedItem("joker").Value;

                    aeDicArticle.searchInArticle = searchInArticleElement;
                }

                foreach (XmlNode xnprint in node.SelectNodes("print"))
                {
                    PrintElement printElement = new PrintElement();

                    // Header and Footer become "" when absent, and the last print node is the one
                    // kept.
                    printElement.Header = GetAttribute(xnprint.Attributes, "header");
                    printElement.Footer = GetAttribute(xnprint.Attributes, "footer");

                    aeDicArticle.Print = printElement;
                }

                // add the complete article object to the current dictionary object

                dsCurrentDic.Article.Add(aeDicArticle);                
            }
            #endregion
            catch (XmlException ex)
            {
                // Only XmlException is logged and rethrown; the NullReferenceException and
                // FormatException cases above pass through without a Trace entry.
                Trace.Instance.Error(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Add an item to the link collection.
        /// </summary>
        /// <param name="item">The item to add.</param>
        /// <param name="aeDicArticle">The collection to add the item to.</param>
        private void AddLinkItem(XmlNode item, ArticleElement aeDicArticle)
        {
            // These stay null when the attribute is absent, unlike the "" that GetAttribute gives
            // elsewhere, so LinkElement properties can end up null.
            string articleLinkBase = null;
            string articleLinkPrefix = null;
            string articleLinkOrder = null;
            string articleLinkEntry = null;

            if (item.Attributes.GetNamedItem("prefix") != null)
            {
                articleLinkPrefix = GetAttribute(item.Attributes, "prefix");
            }

            if (item.Attributes.GetNamedItem("base") != null)
            {
                articleLinkBase = GetAttribute(item.Attributes, "base");
            }

            if (item.Attributes.GetNamedItem("order") != null)
            {
                articleLinkOrder = GetAttribute(item.Attributes, "order");
            }

            if (item.Attributes.GetNamedItem("entry") != null)
            {
                articleLinkEntry = GetAttribute(item.Attributes, "entry");
            }

            // The element name chooses the Link slot, and names other than these five are read but
            // dropped. The checks are separate ifs, but a name can match only one of them.
            if (item.Name == "pronounce")
            {
                // The order string goes in as Searcher: pronounce with prefix="p", base="b" and
                // order="2" sets Prefix "p", Base "b" and Searcher "2" on Link.Pronounce.
                AddLinkElement(aeDicArticle.Link.Pronounce,
                    articleLinkPrefix,
                    articleLinkBase,
                    articleLinkOrder);
            }

            if (item.Name == "kader")
            {
                AddLinkElement(aeDicArticle.Link.Kader,
                    articleLinkPrefix,
                    articleLinkBase,
                    articleLinkOrder);
            }

            if (item.Name == "goto")
            {
                AddLinkElement(aeDicArticle.Link.Goto,
                    articleLinkPrefix,
                    articleLinkBase,
                    articleLinkOrder);
            }
            if (item.Name == "extra")
            {
                // "extra" links take an entry in place of an order. The five-parameter overload
                // sets Entry and never touches Searcher.
                AddLinkElement(aeDicArticle.Link.Extra,
                    articleLinkPrefix,
                    articleLinkBase,
                    null,
                    articleLinkEntry);
            }
            if (item.Name == "external")
            {
                AddLinkElement(aeDicArticle.Link.External,
                    articleLinkPrefix,
                    articleLinkBase,
                    articleLinkOrder);
            }
        }

        /// <summary>
        /// Add a link element.
        /// </summary>
        /// <param name="Element">The current item.</param>
        /// <param name="Base">Just the url without any arguments.</param>
        /// <param name="Searcher">At witch searcher does the item link at.</param>
        /// <param name="Prefix">The word that function as the prefix for link.</param>
        private void AddLinkElement(LinkElement Element, string Prefix, string Base, string Searcher, string Entry)
        {
            // The properties are overwritten on the existing LinkElement, so a second link item of
            // the same name replaces the first's Prefix, Base and Entry, null values included.
            Element.Prefix = Prefix;
            Element.Base = Base;
            Element.Entry = Entry;
        }

        /// <summary>
        /// Handel the differencet kind of link for older laoder
        /// </summary>
        /// <param name="Element"></param>
        /// <param name="Prefix"></param>
        /// <param name="Base"></param>
        /// <param name="Searcher"></param>
        private void AddLinkElement(LinkElement Element, string Prefix, string Base, string Searcher)
        {
            // Searcher takes the order string from AddLinkItem; Entry is left as it was. A
            // repeated link item of the same name overwrites all three values set here.
            Element.Prefix = Prefix;
            Element.Base = Base;
            Element.Searcher = Searcher;
        }

        /// <summary>
        /// read the filter from the feature xml
        /// </summary>
        /// <param name="node">current node</param>
        /// <param name="dsCurrentDic">current dictionary</param>
        private void ReadFilters(XmlNode node, DictionaryElement dsCurrentDic)
        { 
            //get filter options
            foreach (XmlNode xnGroup in node.SelectNodes("group"))
            {
                // Each group becomes a new GroupElement appended to Filters. This reader has no
                // handler, so parse errors reach ReadFeatureXml without a Trace entry.
                GroupElement vdeFilter = new GroupElement();

		        // Translations are taken only from the group's direct children; CreateFilter reads
		        // the translations nested inside each bit itself.
		        foreach (XmlNode xnFilterTranslation in xnGroup.ChildNodes)
                {
                    if (xnFilterTranslation.Name == "translation")
                    {
                        TranslationElement trElement = new TranslationElement(

                            GetAttribute(xnFilterTranslation.Attributes, "lang"),
                            GetAttribute(xnFilterTranslation.Attributes, "text"),
                            GetAttribute(xnFilterTranslation.Attributes, "tooltip"));

                        vdeFilter.Translation.Add(trElement);
                    }
                }

                // The group's text becomes "" when the attribute is absent.
                vdeFilter.Text = GetAttribute(xnGroup.Attributes, "text");

		        // Each bit child becomes one BitElement in Group, in document order.
		        foreach (XmlNode xnfilter in xnGroup.SelectNodes("bit"))
                {
                    vdeFilter.Group.Add(CreateFilter(xnfilter));
                }

                dsCurrentDic.Filters.Add(vdeFilter);
            }
        }

        /// <summary>
        /// Create a group filter.
        /// </summary>
        /// <param name="xnfilter">The group filter.</param>
        /// <returns>The created group filter.</returns>
        private BitElement CreateFilter(XmlNode xnfilter)
        {
            BitElement newFilter = new BitElement();

            newFilter.Text = GetAttribute(xnfilter.Attributes, "text");
            // The number attribute is required: when it is absent, GetAttribute gives "" and
            // XmlConvert.ToInt32 throws FormatException, while "7" gives 7.
            newFilter.Number = XmlConvert.ToInt32(GetAttribute(xnfilter.Attributes, "number"));

            // Only translation children of the bit are read; any other child is ignored.
            foreach (XmlNode xnChild in xnfilter.ChildNodes)
            {
                if (xnChild.Name == "translation")
                {
                    TranslationElement trElement = new TranslationElement(

                        GetAttribute(xnChild.Attributes, "lang"),
                        GetAttribute(xnChild.Attributes, "text"),
                        GetAttribute(xnChild.Attributes, "tooltip"));

                    newFilter.Translation.Add(trElement);
                }
            }

            return newFilter;
        }

        /// <summary>
        /// Get an attribute from this passed collection.
        /// </summary>
        /// <param name="attributes">The collection.</param>
        /// <param name="attributeName">The attribute.</param>
        /// <returns>The value, or an empty string if there is no value.</returns>
        private string GetAttribute(XmlAttributeCollection attributes, string attributeName)
        {
            // GetNamedItem matches the attribute name exactly, case included.
            XmlNode attributeNode = attributes.GetNamedItem(attributeName);

            // An absent attribute and one written as an empty value both return "". Readers that
            // need to tell these cases apart, or that parse the value, check GetNamedItem first.
            if (attributeNode == null)
            {
                return "";
            }
            else
            {                
                return attributeNode.Value;
            }
        }
    }
}
