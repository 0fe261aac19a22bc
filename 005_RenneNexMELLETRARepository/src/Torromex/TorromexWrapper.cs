/*
 * Maps the functions of torromex.dll onto static extern methods, mirrors its integer codes as
 * enums, and adds three small helpers that test match masks and pattern strings. Calls work in
 * layers of handles. A file handle from FileOpen, FileOpenMmap or FileFind is the first argument
 * of the resource, searcher, index, bundle and data calls, and those calls in turn return query,
 * filter, property and text pointers as IntPtr. Fetched text and property pointers go back through
 * Release calls that take the same identifying arguments that produced them. Methods declared with
 * a string return instead get a managed copy from the marshaler. A hybrid searcher is created,
 * filled with pairs of file handle and searcher number, and ended with HybridSearcherDestroy; the
 * only state kept in managed code is the two static character sets read by the pattern helpers.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace RenneNex.MELLETRA.Repository.Torromex
{
    /// <summary>
    /// Static P/Invoke surface over torromex.dll. Every string crosses as UTF-16 (LPWStr), matching the
    /// Utf16 entry points, and most calls report status through an out TorromexErr rather than by
    /// throwing. Handles come back as IntPtr and must be passed to the matching Close, Release or
    /// Destroy call, because nothing here frees them.
    /// </summary>
    public sealed class TorromexWrapper
    {
        /*  Errors returned by the data filer  */
        public enum TorromexErr
        {
            /// <summary>
            /// Members take implicit values counting up from 0, so torromexErrNone is 0 and
            /// torromexErrInternalFault is 29. The codes arrive as plain integers through the out
            /// parameters, so inserting or reordering a member changes which name each native code
            /// is read as.
            /// </summary>
            torromexErrNone,                     /*  Function succeeded          */
            torromexErrMemory,                   /*  Memory allocation error     */
            torromexErrFileOpen,                 /*  File cannot be opened       */
            torromexErrFileClose,                /*  Non-open file closed        */
            torromexErrFileSeek,                 /*  Seek within file failed     */
            torromexErrFileRead,                 /*  Reading from file failed    */
            torromexErrFileWrite,                /*  Writing to file failed      */
            torromexErrFileSize,                 /*  Invalid file size           */
            torromexErrFileFormat,               /*  Invalid file format         */
            torromexErrFileDigest,               /*  Invalid file digest         */
            torromexErrFileCorrupt,              /*  Corrupt file ?              */
            torromexErrFileIncompatible,         /*  File is incompatible        */
            torromexErrPassword,                 /*  File access denied          */
            torromexErrDecompress,               /*  Decompression failed        */
            torromexErrEncoding,                 /*  Invalid or unknown encoding */
            torromexErrMalformedUtf16,           /*  UTF-16 is malformed         */
            torromexErrMalformedUtf8,            /*  UTF-8 is malformed          */
            torromexErrIllegalArgument,          /*  Illegal function argument   */
            torromexErrNotInitialized,           /*  Not initialized             */
            torromexErrParseXsl,                 /*  Parsing the XSL resource    */
            torromexErrParseXml,                 /*  Parsing the XML resource    */
            torromexErrTransformXml,             /*  Applying a transformation   */
            torromexErrInstanceXsltTemplate,     /*  MSXSL::XSLTemplate instance */
            torromexErrInstanceDOMDocument2,     /*  MSXSL::FreeThreadedDOM      */
            torromexErrFilterSyntax,             /*  Filter syntax error         */
            /// <summary>
            /// JokerSyntax (25), LogicalExpressionSyntax (26) and RegexSyntax (27) are reported by
            /// the native side; IsJokerExpression only spots '*' or '?' and cannot tell whether the
            /// native parser will accept the pattern.
            /// </summary>
            torromexErrJokerSyntax,              /*  Joker syntax error          */
            torromexErrLogicalExpressionSyntax,  /*  Boolean syntax error        */
            torromexErrRegexSyntax,              /*  Regex syntax error          */
            torromexErrOverflow,                 /*  Overflow of arguments       */
            torromexErrInternalFault             /*  Some internal fault         */
        }

        /*  Match codes  */
        public enum TorromexMatch
        {
            /// <summary>
            /// Each match code is a distinct power of two, so codes can be OR-ed into one mask:
            /// Exact|Prefix is 3, and all six together give 63, which stays below the sensitivity
            /// bits that start at 65536.
            /// </summary>
            torromexMatchExact = 1,      /*  Exact match               */
            torromexMatchPrefix = 2,     /*  Prefix match              */
            torromexMatchSuffix = 4,     /*  Suffix match              */
            torromexMatchInfix = 8,      /*  Infix match               */
            torromexMatchJoker = 16,     /*  Containment joker specific*/
            torromexMatchRegex = 32      /*  Regular expression        */
        }
        /* Sensitivity codes  */
        public enum TorromexSensitivity
        {
            /// <summary>
            /// Each sensitivity sits in its own bit above the match bits (65536 = bit 16), so it
            /// can be OR-ed into the same integer as a TorromexMatch value without overlap, for example
            /// Prefix|CaseInsensitive = 65538.
            /// </summary>
            torromexDiacriticaInsensitiveCaseInsensitive = 65536,
            /// <summary>
            /// 131072 is bit 17, one place above the case-insensitive diacritic-insensitive bit.
            /// </summary>
            torromexDiacriticaSensitiveCaseInsensitive = 131072,
            /// <summary>
            /// 262144 is bit 18; combined with torromexMatchExact the mask is 262144|1 = 262145,
            /// and neither part disturbs the other.
            /// </summary>
            torromexDiacriticaSensitiveCaseSensitive = 262144
        }

        /*  Model codes     */
        public enum TorromexModel
        {
            /// <summary>
            /// Explicit values 0 and 1; an integer result of 2 from SearcherModel or
            /// SearcherQueryResultModel still casts to this enum, but it has no named member and
            /// Enum.IsDefined returns false for it.
            /// </summary>
            torromexModelDynamicSet = 0, /*  Dynamic headword set      */
            torromexModelStaticPositioning = 1        /*  Static headword positioning  */
        }

        /// <summary>
        /// Each value is a single bit (1, 2, 4), so the mappings can be combined, for example
        /// HeadwordNumber|ArticleNumber = 5.
        /// </summary>
        public enum TorromexMapping
        {
            torromexMapHeadwordNumber = 1,       /*  Mappings required     */
            torromexMapOriginalNumber = 2,       /*  for internal          */
            torromexMapArticleNumber = 4         /*  headwords numbers     */
        }

        /// <summary>
        /// Members are positional, from torromexBlockHeader = 0 to torromexBlockSchema = 8. The
        /// view calls take this enum, while the Int32 block parameters need the ordinal:
        /// (int)TorromexBlock.torromexBlockTransform passes 7.
        /// </summary>
        public enum TorromexBlock
        {
            torromexBlockHeader,                 /*  Applies to articles only    */
            torromexBlockHeaderHead,             /*  Codes for XML block 'head'  */
            torromexBlockHeaderScript,           /*  Codes for XML block 'script'*/
            torromexBlockHeaderStyle,            /*  Codes for XML block 'style' */
            torromexBlockHeaderTail,             /*  Codes for XML block 'tail'  */
            torromexBlockDelimiter,              /*  Codes for XML block 'delim' */
            torromexBlockFooter,                 /*  Applies to articles only    */
            torromexBlockTransform,              /*  Primary transformation (most likely 'entry.xsl')    */
            torromexBlockSchema                  /*  Schema resource (schema.xsd)                                                */
        }

        /*  Format codes  */
        public enum TorromexFormat
        {
            /// <summary>
            /// Positional values: Xml 0, Html 1, Text 2, Rtf 3, Unknown 4. The hybrid view-format
            /// calls return this enum typed, and an Int32 format result of 3 reads as
            /// torromexFormatRtf once cast.
            /// </summary>
            torromexFormatXml,           /*  Plain XML resource          */
            torromexFormatHtml,          /*  Formatted text part (HTML)  */
            torromexFormatText,          /*  Unformatted text part       */
            torromexFormatRtf,           /*  Formatted text part (RTF)   */
            torromexFormatUnknown            /*  Unspecified format          */
        }

        /// <summary>
        /// The ordinal of each member is its bit number, 0 to 26, and that ordinal is what
        /// SearcherQueryFilterBitGet receives. Adding a member in the middle would renumber every
        /// bit after it.
        /// </summary>
        public enum TorromexFilterBitNo
        {
            TaalD, TaalE, TaalF, TaalN,                             /*  bit    0-3  */
            BronTaalD, BronTaalE, BronTaalF, BronTaalN,             /*  bit    4-7  */
            DoelTaalD, DoelTaalE, DoelTaalF, DoelTaalN,             /*  bit    8-11 */
            ZelfstandigNaamwoordLidwoord, BijvoegelijkNaamwoord,    /*  bit    12-13    */
            Werkwoord, Voornaamwoord, Bijwoord, Voorzetsel,         /*  bit    14-17    */
            Telwoord, Voegwoord, Tussenwerpsel, Determinator,       /*  bit    18-21    */
            AmerikaansEngels, BritsEngels,                          /*  bit    22-23    */
            Context,                                                /*  bit    24       */
            Spreekwoord,                                            /*  bit    25       */
            Idioom                                                  /*  bit    26       */
        }
        /// <summary>
        /// Passed as its ordinal (0, 1 or 2) only to HybridSearcherCreate, so the strategy is
        /// chosen once, when the hybrid searcher is made; no other call here takes a strategy.
        /// </summary>
        public enum TorromexHybridStrategy
        {
            torromexHybridZigzagSort,    // pick entries alphabetically in order from the repositories and zigzag over the repositories if sort order matches the resulting key sequence is sorted (e.g. key fairy = Romeo and Juliet)
            torromexHybridSequence,      // concatenate the result from the repositories
            torromexHybridFullSort       // pick entries alphabetically in order from the repositories. If the sort order matches the resulting key sequence is sorted (e.g. key sweetheart = Merriam Websters key sweetheart resource)
        }
        /// <summary>
        /// Values are explicit, non-contiguous and grouped by tens, with pairs one apart such as
        /// 10/11 and 20/21. SearcherQueryProperty takes the enum directly. Passing one of these
        /// values to SearcherProperty (UInt32) or the hybrid property calls (Int32) needs a cast,
        /// for example (int)torromexParameterIdVdlid is 92.
        /// </summary>
        public enum TorromexParameterId
        {
            torromexParameterIdArticleInitializeJavascriptFunction = 10,
            torromexParameterIdArticleInitializeJavascriptArgument = 11,
            torromexParameterIdArticleProtectJavascriptFunction = 20,
            torromexParameterIdArticleUnprotectJavascriptFunction = 21,
            torromexParameterIdArticleCopyHtmlJavascriptFunction = 30,
            torromexParameterIdArticleCopyTextJavascriptFunction = 31,
            torromexParameterIdArticlePrintHtmlJavascriptFunction = 40,
            torromexParameterIdArticlePrintTextJavascriptFunction = 41,
            torromexParameterIdHeadwordSuperscript = 50,
            torromexParameterIdArticleHighlightPatternJavascriptFunction = 60,
            torromexParameterIdArticleHighlightClearJavascriptFunction = 61,
            torromexParameterIdArticleContextShowJavascriptFunction = 70,
            torromexParameterIdArticleContextHideJavascriptFunction = 71,
            torromexParameterIdArticleSelectedTextJavascriptFunction = 80,
            /// <summary>
            /// 90, 91 and 92 are consecutive, and 93 and 94 follow straight on, so this group does
            /// not keep the one-pair-per-ten spacing used above.
            /// </summary>
            torromexParameterIdLxeidVdlid = 90,
            torromexParameterIdLxeid = 91,
            torromexParameterIdVdlid = 92,   // resource specific css stylesheet
            torromexParameterIdArticleSelectBetidJavascriptFunction = 93,
            torromexParameterIdArticleSelectBetidJavascriptArgument = 94
        }

        /// <summary>
        /// The characters IsJokerExpression looks for. The array is private and static, shared by
        /// every call, and is read only through IndexOfAny.
        /// </summary>
        private static char[] jokers = new char[] { '*', '?' };
        /// <summary>
        /// The characters IsLogicalExpression looks for, held the same way as jokers.
        /// </summary>
        private static char[] logicals = new char[] { '+', '|' };



        /// <summary>
        /// Returns the error from the most recent native call, for entry points that have no out
        /// TorromexErr.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexGetLastError")]
        public static extern int GetLastError();

        /// <summary>
        /// Takes no handle and no out error, so a failure can only be checked through GetLastError.
        /// The returned UTF-16 text is copied into a managed string.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexVersionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String Version();

        /// <summary>
        /// UcdVersion, UcaVersion and CldrVersion share the shape of Version: no arguments, a
        /// string result, and status available only through GetLastError.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexUcdVersionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String UcdVersion();

        [DllImport("torromex.dll", EntryPoint = "torromexUcaVersionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String UcaVersion();

        [DllImport("torromex.dll", EntryPoint = "torromexCldrVersionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String CldrVersion();

        /*
                /*  File management functions
                 * */

        [DllImport("torromex.dll", EntryPoint = "torromexFileOpenNoMmapUtf16")]
        public static extern IntPtr FileOpen([MarshalAs(UnmanagedType.LPWStr)] string filePathName, [MarshalAs(UnmanagedType.LPWStr)] string password, out TorromexErr error);

        /// <summary>
        /// Same signature as FileOpen; only the native entry point differs, and it is the one
        /// without NoMmap in its name. Both return a file handle that ends with FileClose.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexFileOpenUtf16")]
        public static extern IntPtr FileOpenMmap([MarshalAs(UnmanagedType.LPWStr)] string filePathName, [MarshalAs(UnmanagedType.LPWStr)] string password, out TorromexErr error);

        /// <summary>
        /// Takes a moniker instead of a path and password, and returns the same IntPtr handle type
        /// as the open calls.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexFileFindUtf16")]
        public static extern IntPtr FileFind([MarshalAs(UnmanagedType.LPWStr)] string moniker, out TorromexErr error);

        /// <summary>
        /// Takes a handle from FileOpen, FileOpenMmap or FileFind. The IntPtr value itself is not
        /// cleared, so the caller must stop using it after this call.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexFileClose")]
        public static extern void FileClose(IntPtr file, out TorromexErr error);

        /// <summary>
        /// FilePath, FileMoniker and FileDescription read text from an open file and need a handle
        /// that FileClose has not yet ended.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexFilePathUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String FilePath(IntPtr file, out TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexFileMonikerUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String FileMoniker(IntPtr file, out TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexFileDescriptionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String FileDescription(IntPtr file, out TorromexErr error);


        /// <summary>
        /// Besides the string, fills major, minor and build as separate integers, so versions such
        /// as (1, 4, 120) and (1, 5, 0) can be compared by major, then minor, then build, without
        /// parsing text.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexFileVersionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String FileVersion(IntPtr file , out int major , out int minor , out int build , out TorromexErr error );


        /*
                /*  Resource management functions
                 * */


        [DllImport("torromex.dll", EntryPoint = "torromexResourceCount")]
        public static extern UInt32 ResourceCount(IntPtr file, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The bool result and resourceNo come back together. resourceNo is the UInt32 key taken by
        /// ResourceBytes, ResourceName, ResourceMime, ResourceRead and ResourceExport.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexResourceFindUtf16")]
        public static extern bool ResourceFind(IntPtr file, [MarshalAs(UnmanagedType.LPWStr)] string resourceName, out UInt32 resourceNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The UInt32 returned here is the figure to size the ResourceRead buffer against, or to
        /// plan a read in pieces.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexResourceBytes")]
        public static extern UInt32 ResourceBytes(IntPtr file, UInt32 resourceNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// nameLength is a short written by the native side next to the text. The managed string
        /// already carries its own length, so the value is not needed to read the name.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexResourceNameUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String ResourceName(IntPtr file, UInt32 resourceNo, out short nameLength, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexResourceMimeUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String ResourceMime(IntPtr file, UInt32 resourceNo, out short mimeLength, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The byte[] is blittable, so it is pinned and passed as a pointer that the native side
        /// writes into. bufferCapacity is not checked against buffer.Length here, so pass no more
        /// than the array length. With offsets, a 10000-byte resource read through a 4096-byte
        /// buffer takes offsets 0, 4096 and 8192, and the last piece is 1808 bytes.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexResourceRead")]
        public static extern UInt32 ResourceRead(IntPtr file, UInt32 resourceNo, UInt32 offset, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, UInt32 bufferCapacity, out TorromexWrapper.TorromexErr error);


        /// <summary>
        /// Writes the resource to filePathName on the native side, so the bytes never pass through
        /// a managed buffer; only the bool and the error come back.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexResourceExportUtf16")]
        public static extern bool ResourceExport(IntPtr file, UInt32 resourceNo, [MarshalAs(UnmanagedType.LPWStr)] string filePathName, out TorromexWrapper.TorromexErr error);

        /*
                /*  Searcher management functions
                 */

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherFindUtf16")]
        public static extern bool SearcherFind(IntPtr file, [MarshalAs(UnmanagedType.LPWStr)] string moniker, out Int32 searcherNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Searcher numbers are Int32 throughout, unlike the UInt32 resource numbers. SearcherFind
        /// yields a searcher number for a moniker.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherCount")]
        public static extern Int32 SearcherCount(IntPtr file, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherMonikerUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String SearcherMoniker(IntPtr file, Int32 searcherNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherDescriptionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String SearcherDescription(IntPtr file, Int32 searcherNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns a native pointer that must go back through SearcherPropertyRelease with the same
        /// file and searcherNo. propertyId is a UInt32 here, unlike the typed id taken by
        /// SearcherQueryProperty.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherPropertyUtf16")]
        public static extern IntPtr SearcherProperty(IntPtr file, Int32 searcherNo, UInt32 propertyId, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherPropertyReleaseUtf16")]
        public static extern bool SearcherPropertyRelease(IntPtr file, Int32 searcherNo, IntPtr property, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The count is Int32, but the view calls take a UInt32 viewNo, so a counter taken from
        /// this value needs a conversion at each call.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherHeadwordViewCount")]
        public static extern Int32 SearcherHeadwordViewCount(IntPtr file, Int32 searcherNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns the format as Int32, while HybridSearcherHeadwordViewFormat returns
        /// TorromexFormat; casting a result of 1 gives torromexFormatHtml.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherHeadwordViewFormat")]
        public static extern Int32 SearcherHeadwordViewFormat(IntPtr file, Int32 searcherNo, UInt32 viewNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns one markup block of a headword view, chosen by TorromexBlock.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherHeadwordViewBlockUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String SearcherHeadwordViewBlock(IntPtr file, Int32 searcherNo, UInt32 viewNo, TorromexBlock block, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Article views are counted apart from headword views. The viewNo for
        /// SearcherArticleViewFormat, SearcherArticleViewBlock and SearcherArticleViewParam refers
        /// to these article views.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherArticleViewCount")]
        public static extern Int32 SearcherArticleViewCount(IntPtr file, Int32 searcherNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherArticleViewFormat")]
        public static extern Int32 SearcherArticleViewFormat(IntPtr file, Int32 searcherNo, UInt32 viewNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherArticleViewBlockUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String SearcherArticleViewBlock(IntPtr file, Int32 searcherNo, UInt32 viewNo, TorromexBlock block, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Sets one named string parameter on an article view and returns nothing. The outcome is
        /// reported only through error, so check it after each call.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherArticleViewParamUtf16")]
        public static extern void SearcherArticleViewParam(IntPtr file, Int32 searcherNo, UInt32 viewNo, [MarshalAs(UnmanagedType.LPWStr)] string parameterName, [MarshalAs(UnmanagedType.LPWStr)] string parameteValue, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The result maps to the TorromexModel values.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherModel")]
        public static extern Int32 SearcherModel(IntPtr file, Int32 searcherNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The text comes back as a managed copy with no release step, unlike the IntPtr headword
        /// calls on queries.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherRandomHeadwordUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String SearcherRandomHeadword(IntPtr file, Int32 searcherNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns a query handle for pattern against one searcher. The SearcherQuery* calls read
        /// the handle, and SearcherQueryRelease ends it.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryUtf16")]
        public static extern IntPtr SearcherQuery(IntPtr file, Int32 searcherNo, [MarshalAs(UnmanagedType.LPWStr)] string pattern, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns a filter handle built from expression. FilterQuery runs patterns against it, and
        /// FilterRelease ends it.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherFilterUtf16")]
        public static extern IntPtr SearcherFilter(IntPtr file, Int32 searcherNo, [MarshalAs(UnmanagedType.LPWStr)] String expression, out TorromexWrapper.TorromexErr error);

        /*  HybridSearcher management functions */

        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherCreateUtf16")]
        public static extern IntPtr HybridSearcherCreate([MarshalAs(UnmanagedType.LPWStr)] string moniker, [MarshalAs(UnmanagedType.LPWStr)] string description, TorromexHybridStrategy strategy, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Ends a handle from HybridSearcherCreate. The file handles added with
        /// HybridSearcherAddSearcher are not closed by this call; they still go through FileClose.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherDestroy")]
        public static extern void HybridSearcherDestroy(IntPtr handle, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Each member searcher is named by the pair (file, searcherNo), the same pair the
        /// per-searcher calls take. The file handle must therefore be one that FileClose has not
        /// ended.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherAddSearcher")]
        public static extern void HybridSearcherAddSearcher(IntPtr handle, IntPtr file, Int32 searcherNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// propertyId is Int32 here, so a TorromexParameterId value needs a cast, and the data is
        /// passed as UTF-16 text.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherAddPropertyUtf16")]
        public static extern void HybridSearcherAddProperty(IntPtr handle, Int32 propertyId, [MarshalAs(UnmanagedType.LPWStr)] string data, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Unlike the other Find calls, the handle is passed by value as an input and only the bool
        /// comes back.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherFindUtf16")]
        public static extern bool HybridSearcherFind([MarshalAs(UnmanagedType.LPWStr)] string moniker, IntPtr handle, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Takes no handle, so the count covers hybrid searchers at library level rather than
        /// within one file.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherCount")]
        public static extern int torromexHybridSearcherCount(out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Declared with the native-style name, unlike its siblings, but it marshals the same way
        /// as HybridSearcherDescription.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherMonikerUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String torromexHybridSearcherMonikerUtf16(IntPtr handle, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherDescriptionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String HybridSearcherDescription(IntPtr handle, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns a native buffer that must be handed back through HybridSearcherPropertyRelease
        /// with the same handle.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherPropertyUtf16")]
        public static extern IntPtr HybridSearcherProperty(IntPtr handle, Int32 propertyId, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Frees a pointer obtained from HybridSearcherProperty, and only such a pointer.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherPropertyReleaseUtf16")]
        public static extern bool HybridSearcherPropertyRelease(IntPtr handle, IntPtr data, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns int, while the hybrid view calls take a UInt32 viewNo, so values taken from this
        /// count need a cast at each call.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherHeadwordViewCount")]
        public static extern int HybridSearcherHeadwordViewCount(IntPtr handle, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Unlike the per-searcher variant, the format comes back typed as TorromexFormat rather than
        /// Int32.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherHeadwordViewFormat")]
        public static extern TorromexFormat HybridSearcherHeadwordViewFormat(IntPtr handle, UInt32 viewNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Same block choice as SearcherHeadwordViewBlock, but the view is addressed through the
        /// hybrid handle alone, with no file handle or searcher number.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherHeadwordViewBlockUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String HybridSearcherHeadwordViewBlock(IntPtr handle, UInt32 viewNo, TorromexBlock block, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Counts the hybrid searcher's article views. HybridSearcherArticleViewFormat,
        /// HybridSearcherArticleViewBlock and HybridSearcherArticleViewParam use these view
        /// numbers.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherArticleViewCount")]
        public static extern int HybridSearcherArticleViewCount(IntPtr handle, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The hybrid counterpart of SearcherArticleViewFormat, returning TorromexFormat directly.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherArticleViewFormat")]
        public static extern TorromexFormat HybridSearcherArticleViewFormat(IntPtr handle, UInt32 viewNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherArticleViewBlockUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String HybridSearcherArticleViewBlock(IntPtr handle, UInt32 viewNo, TorromexBlock block, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Hybrid counterpart of SearcherArticleViewParam; the result is reported only through
        /// error.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherArticleViewParamUtf16")]
        public static extern void HybridSearcherArticleViewParam(IntPtr handle, UInt32 viewNo, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string value, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns the TorromexModel value of the hybrid searcher.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherModel")]
        public static extern TorromexModel HybridSearcherModel(IntPtr handle, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns a managed string copy, so unlike the IntPtr headword calls there is nothing to
        /// release.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherRandomHeadwordUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String HybridSearcherRandomHeadword(IntPtr handle, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns an IntPtr query for the pattern across the hybrid searcher's members, in the
        /// same shape that SearcherQuery returns.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherQueryUtf16")]
        public static extern IntPtr HybridSearcherQuery(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] string pattern, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns a filter handle in the same shape as SearcherFilter, used with FilterQuery and
        /// FilterRelease.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexHybridSearcherFilterUtf16")]
        public static extern IntPtr HybridSearcherFilter(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] string expression, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Runs pszPattern against a filter from SearcherFilter or HybridSearcherFilter and returns
        /// an IntPtr query.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexFilterQueryUtf16")]
        public static extern IntPtr FilterQuery(IntPtr hFilter, [MarshalAs(UnmanagedType.LPWStr)] string pszPattern, out TorromexWrapper.TorromexErr pError);

        /// <summary>
        /// Ends a filter handle; any query made from the filter is a separate IntPtr.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexFilterRelease")]
        public static extern void FilterRelease(IntPtr hFilter, out TorromexWrapper.TorromexErr pError);

        /// <summary>
        /// Ends a query handle. Pointers fetched from the query should be released through their
        /// own Release calls before this call, since those calls take the query as their first
        /// argument.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryRelease")]
        public static extern void SearcherQueryRelease(IntPtr query, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// resultNo values passed to the query calls are UInt32, matching the type of this count.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryResultCount")]
        public static extern UInt32 SearcherQueryResultCount(IntPtr query, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns a UInt32 result number alongside the count.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryResultInitial")]
        public static extern UInt32 SearcherQueryResultInitial(IntPtr query, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Reports only whether the query produced a match, as a bool marshaled from a 4-byte
        /// native BOOL.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryResultFound")]
        public static extern bool SearcherQueryResultFound(IntPtr query, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The result maps to the TorromexModel values.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryResultModel")]
        public static extern int SearcherQueryResultModel(IntPtr query, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Compares the articles of two results in the same view; both result numbers belong to the
        /// one query handle.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryArticleIdentical")]
        public static extern bool SearcherQueryArticleIdentical(IntPtr query, UInt32 resultNo1, UInt32 resultNo2, UInt32 viewNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Headword views of a query are counted here, and viewNo in the SearcherQueryHeadword*
        /// calls refers to them.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryHeadwordViewCount")]
        public static extern int SearcherQueryHeadwordViewCount(IntPtr query, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryHeadwordViewFormat")]
        public static extern int SearcherQueryHeadwordViewFormat(IntPtr query, UInt32 viewNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Selects a markup block by TorromexBlock for one result and view, and returns a managed
        /// copy.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryHeadwordViewBlockUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String SearcherQueryHeadwordViewBlock(IntPtr query, UInt32 resultNo, UInt32 viewNo, TorromexBlock block, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns native UTF-16 text that can be read with Marshal.PtrToStringUni, and then must
        /// be passed to SearcherQueryHeadwordRelease with the same query, resultNo and viewNo. raw
        /// is marshaled as a 4-byte BOOL.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryHeadwordUtf16")]
        public static extern IntPtr SearcherQueryHeadword(IntPtr query, UInt32 resultNo, UInt32 viewNo, bool raw, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Takes back a pointer from SearcherQueryHeadword. The pointer must not be read after this
        /// call.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryHeadwordReleaseUtf16")]
        public static extern bool SearcherQueryHeadwordRelease(IntPtr query, UInt32 resultNo, UInt32 viewNo, IntPtr data, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryArticleViewCount")]
        public static extern int SearcherQueryArticleViewCount(IntPtr query, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryArticleViewFormat")]
        public static extern int SearcherQueryArticleViewFormat(IntPtr query, uint viewNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryArticleViewBlockUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String SearcherQueryArticleViewBlock(IntPtr query, UInt32 resultNo, UInt32 viewNo, TorromexBlock block, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryArticleParamUtf16")]
        public static extern void SearcherQueryArticleParam(IntPtr query, UInt32 resultNo, UInt32 viewNo, [MarshalAs(UnmanagedType.LPWStr)] string paramName, [MarshalAs(UnmanagedType.LPWStr)] string paramValue, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Same ownership as SearcherQueryHeadword: read the returned pointer, then release it
        /// through SearcherQueryArticleRelease with the same query, resultNo and viewNo.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryArticleUtf16")]
        public static extern IntPtr SearcherQueryArticle(IntPtr query, UInt32 resultNo, UInt32 viewNo, bool raw, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryArticleReleaseUtf16")]
        public static extern bool SearcherQueryArticleRelease(IntPtr query, UInt32 resultNo, UInt32 viewNo, IntPtr data, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Unlike SearcherProperty, the id is typed as TorromexParameterId and is tied to one
        /// result.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryPropertyUtf16")]
        public static extern IntPtr SearcherQueryProperty(IntPtr query, UInt32 resultNo, TorromexParameterId propertyId, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Needs the same resultNo and propertyId that were passed to SearcherQueryProperty, along
        /// with the pointer it returned.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryPropertyReleaseUtf16")]
        public static extern bool SearcherQueryPropertyRelease(IntPtr query, UInt32 resultNo, TorromexParameterId propertyId, IntPtr data, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Has no out error, so failures are read through GetLastError. The bit number comes before
        /// the result number here, the reverse of the other query calls.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexSearcherQueryFilterBitGet")]
        public static extern bool SearcherQueryFilterBitGet(IntPtr query, TorromexFilterBitNo dwBitNo, UInt32 dwResultNo);

        /*
                /*  Index management functions
                 * */

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryUtf16")]
        public static extern IntPtr IndexQuery( IntPtr file , Int32 indexNo , Int32 match , [MarshalAs(UnmanagedType.LPWStr)] string pattern , out TorromexWrapper.TorromexErr error );

        /// <summary>
        /// Returns an Int32 headword number and sets found. before is marshaled as a 4-byte BOOL
        /// and selects the side of the pattern that is searched.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryNearestHeadwordUtf16")]
        public static extern Int32 IndexQueryNearestHeadword(IntPtr file, Int32 indexNo, [MarshalAs(UnmanagedType.LPWStr)] string pattern, bool before, out bool found, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Index numbers are Int32, and IndexFind yields one for a moniker.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexCount")]
        public static extern Int32 IndexCount(IntPtr file, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// When the bool is true, indexNo is the value to pass to IndexQuery, IndexTraits and the
        /// other index calls.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexFindUtf16")]
        public static extern bool IndexFind(IntPtr file, [MarshalAs(UnmanagedType.LPWStr)] string moniker, out Int32 indexNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns a bit set of supported TorromexMatch values; test it with IndexSupportsMatch before
        /// calling IndexQuery.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexTraits")]
        public static extern Int32 IndexTraits(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexMonikerUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String IndexMoniker(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexDescriptionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String IndexDescription(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// IndexHintBytes and IndexHint share file and indexNo; IndexHint also takes a UInt32
        /// headwordNo and returns a native pointer.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexHintBytes")]
        public static extern Int32 IndexHintBytes(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexHint")]
        public static extern IntPtr IndexHint(IntPtr file, Int32 indexNo, UInt32 headwordNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Headword numbers are UInt32, the type IndexHeadword, IndexArticleNo, IndexArticleFetch
        /// and IndexCookieFetch take.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexHeadwordCount")]
        public static extern UInt32 IndexHeadwordCount(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexHeadwordUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String IndexHeadword(IntPtr file, Int32 indexNo, UInt32 headwordNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexRandomHeadwordUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String IndexRandomHeadword(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Articles are counted apart from headwords, and IndexArticleNo maps a headword number to
        /// an article number.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexArticleCount")]
        public static extern UInt32 IndexArticleCount(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexArticleNo")]
        public static extern UInt32 IndexArticleNo(IntPtr file, Int32 indexNo, UInt32 headwordNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns native UTF-16 text for one headword and channel. Release it through
        /// IndexArticleRelease with the same file, indexNo and channelNo; that call takes no
        /// headwordNo.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexArticleFetchUtf16")]
        public static extern IntPtr IndexArticleFetch(IntPtr file, Int32 indexNo, UInt32 headwordNo, UInt32 channelNo, bool raw, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexArticleReleaseUtf16")]
        public static extern bool IndexArticleRelease(IntPtr file, Int32 indexNo, UInt32 channelNo, IntPtr data, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Channel numbers are UInt32 in the calls that take them, while this count is Int32.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexArticleChannelCount")]
        public static extern Int32 IndexArticleChannelCount(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns an Int32 of the same type as the bundle numbers taken by BundleMoniker and
        /// BundleChannelCount.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexArticleChannelBundleNo")]
        public static extern Int32 IndexArticleChannelBundleNo(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns an Int32 of the same type as the data numbers taken by the Data* calls.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexArticleChannelDataNo")]
        public static extern Int32 IndexArticleChannelDataNo(IntPtr file, Int32 indexNo, UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexArticleChannelParamUtf16")]
        public static extern void IndexArticleChannelParam(IntPtr file, Int32 indexNo, UInt32 channelNo, [MarshalAs(UnmanagedType.LPWStr)] string paramName, [MarshalAs(UnmanagedType.LPWStr)] string paramValue, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexArticleChannelFormat")]
        public static extern Int32 IndexArticleChannelFormat(IntPtr file, Int32 indexNo, UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Looks a channel up by moniker, giving a channelNo for IndexArticleFetch and the channel
        /// format and parameter calls.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexArticleChannelFindUtf16")]
        public static extern bool IndexArticleChannelFind(IntPtr file, Int32 indexNo, [MarshalAs(UnmanagedType.LPWStr)] string moniker, out UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The cookie calls mirror the article channel calls: fetch with a headword and channel,
        /// then release through IndexCookieRelease with the same file, indexNo and channelNo.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexCookieFetchUtf16")]
        public static extern IntPtr IndexCookieFetch(IntPtr file, Int32 indexNo, UInt32 headwordNo, UInt32 channelNo, bool raw, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexCookieReleaseUtf16")]
        public static extern bool IndexCookieRelease(IntPtr file, Int32 indexNo, UInt32 channelNo, IntPtr data, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexCookieChannelCount")]
        public static extern Int32 IndexCookieChannelCount(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexCookieChannelBundleNo")]
        public static extern Int32 IndexCookieChannelBundleNo(IntPtr file, Int32 indexNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexCookieChannelDataNo")]
        public static extern Int32 IndexCookieChannelDataNo(IntPtr file, Int32 indexNo, UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexCookieChannelParamUtf16")]
        public static extern void IndexCookieChannelParam(IntPtr file, Int32 indexNo, UInt32 channelNo, [MarshalAs(UnmanagedType.LPWStr)] string paramName, [MarshalAs(UnmanagedType.LPWStr)] string paramValue, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexCookieChannelFormat")]
        public static extern Int32 IndexCookieChannelFormat(IntPtr file, Int32 indexNo, UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexCookieChannelFindUtf16")]
        public static extern bool IndexCookieChannelFind(IntPtr file, Int32 indexNo, [MarshalAs(UnmanagedType.LPWStr)] string moniker, out UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        /*
                /*  Index query functions
                 * */

        /*  Free the query resources    */

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryRelease")]
        public static extern void IndexQueryRelease(IntPtr query, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Counts the results of an index query; resultNo in IndexQueryHeadword,
        /// IndexQueryArticleNo and the fetch calls is a UInt32 of the same type.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryResultCount")]
        public static extern UInt32 IndexQueryResultCount(IntPtr query, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// IndexQueryHintBytes is per query, while IndexQueryHint takes a resultNo.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryHintBytes")]
        public static extern Int32 IndexQueryHintBytes(IntPtr query, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryHint")]
        public static extern IntPtr IndexQueryHint(IntPtr query, UInt32 resultNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns a managed copy of one result's headword; nothing needs releasing.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryHeadwordUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String IndexQueryHeadword(IntPtr query, UInt32 resultNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryArticleChannelCount")]
        public static extern Int32 IndexQueryArticleChannelCount(IntPtr query, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Finds an article channel of the query by moniker, giving a channelNo for the query's
        /// article fetch, format, block and parameter calls.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryArticleChannelFindUtf16")]
        public static extern bool IndexQueryArticleChannelFind(IntPtr query, [MarshalAs(UnmanagedType.LPWStr)] string moniker, out UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryArticleChannelFormat")]
        public static extern Int32 IndexQueryArticleChannelFormat(IntPtr query, UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Here the block is a plain Int32; pass the TorromexBlock ordinal.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryArticleChannelBlockUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String IndexQueryArticleChannelBlock(IntPtr query, UInt32 channelNo, Int32 block, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryArticleChannelParamUtf16")]
        public static extern void IndexQueryArticleChannelParam(IntPtr query, UInt32 channelNo, [MarshalAs(UnmanagedType.LPWStr)] string paramName, [MarshalAs(UnmanagedType.LPWStr)] string paramValue, out TorromexWrapper.TorromexErr error);




        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryArticleChannelDataNo")]
        public static extern Int32 IndexQueryArticleChannelDataNo(IntPtr query, UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Maps a result number to its article number within the query.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryArticleNo")]
        public static extern UInt32 IndexQueryArticleNo(IntPtr query, UInt32 resultNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Fetches one result's article on one channel. Release it through
        /// IndexQueryArticleRelease, which takes the channel and pointer but no resultNo.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryArticleFetchUtf16")]
        public static extern IntPtr IndexQueryArticleFetch(IntPtr query, UInt32 resultNo, UInt32 channelNo, bool raw, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Fetches on one channel for the whole query in one native buffer. It is released through
        /// the same IndexQueryArticleRelease call as single fetches.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryArticleFetchAllUtf16")]
        public static extern IntPtr IndexQueryArticleFetchAll(IntPtr query, UInt32 channelNo, bool raw, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Serves both IndexQueryArticleFetch and IndexQueryArticleFetchAll; pass the channelNo
        /// used for the fetch.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryArticleReleaseUtf16")]
        public static extern bool IndexQueryArticleRelease(IntPtr query, UInt32 channelNo, IntPtr data, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The cookie channel calls on a query mirror the article channel calls above, with the
        /// same UInt32 channel numbers.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryCookieChannelCount")]
        public static extern Int32 IndexQueryCookieChannelCount(IntPtr query, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryCookieChannelFindUtf16")]
        public static extern bool IndexQueryCookieChannelFind(IntPtr query, [MarshalAs(UnmanagedType.LPWStr)] string moniker, out UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryCookieChannelFormat")]
        public static extern Int32 IndexQueryCookieChannelFormat(IntPtr query, UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Here the block is a plain Int32; pass the TorromexBlock ordinal.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryCookieChannelBlockUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String IndexQueryCookieChannelBlock(IntPtr query, UInt32 channelNo, Int32 block, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryCookieChannelParamUtf16")]
        public static extern void IndexQueryCookieChannelParam(IntPtr query, UInt32 channelNo, [MarshalAs(UnmanagedType.LPWStr)] string paramName, [MarshalAs(UnmanagedType.LPWStr)] string paramValue, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryCookieChannelDataNo")]
        public static extern Int32 IndexQueryCookieChannelDataNo(IntPtr query, UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Fetch one result's cookie, or all cookies with IndexQueryCookieFetchAll. Release either
        /// through IndexQueryCookieRelease with the same channelNo.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryCookieFetchUtf16")]
        public static extern IntPtr IndexQueryCookieFetch(IntPtr query, UInt32 resultNo, UInt32 channelNo, bool raw, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryCookieFetchAllUtf16")]
        public static extern IntPtr IndexQueryCookieFetchAll(IntPtr query, UInt32 channelNo, bool raw, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexIndexQueryCookieReleaseUtf16")]
        public static extern bool IndexQueryCookieRelease(IntPtr query, UInt32 channelNo, IntPtr data, out TorromexWrapper.TorromexErr error);

        /*
                /*  Bundle management functions
                 * */

        [DllImport("torromex.dll", EntryPoint = "torromexBundleFindUtf16")]
        public static extern bool BundleFind(IntPtr file, [MarshalAs(UnmanagedType.LPWStr)] string moniker, out int bundleNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Bundle numbers are Int32, and BundleFind yields one for a moniker.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexBundleCount")]
        public static extern Int32 BundleCount(IntPtr file, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexBundleMonikerUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String BundleMoniker(IntPtr file, Int32 bundleNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexBundleDescriptionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String BundleDescription(IntPtr file, Int32 bundleNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// BundleChannelCount and BundleChannelDataNo walk the channels of one bundle; each channel
        /// yields an Int32 data number.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexBundleChannelCount")]
        public static extern Int32 BundleChannelCount(IntPtr file, Int32 bundleNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexBundleChannelDataNo")]
        public static extern Int32 BundleChannelDataNo(IntPtr file, Int32 bundleNo, UInt32 channelNo, out TorromexWrapper.TorromexErr error);

        /*
                /*  Data management functions
                 * */

        [DllImport("torromex.dll", EntryPoint = "torromexDataFindUtf16")]
        public static extern bool DataFind(IntPtr file, [MarshalAs(UnmanagedType.LPWStr)] string moniker, out Int32 dataNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Data numbers are Int32, and DataFind yields one for a moniker.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexDataCount")]
        public static extern Int32 DataCount(IntPtr file, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexDataMonikerUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String DataMoniker(IntPtr file, Int32 dataNo, out TorromexWrapper.TorromexErr error);

        [DllImport("torromex.dll", EntryPoint = "torromexDataDescriptionUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String DataDescription(IntPtr file, Int32 dataNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Item numbers are UInt32, the type that DataFetch and DataFetchArray take.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexDataItemCount")]
        public static extern UInt32 DataItemCount(IntPtr file, Int32 dataNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns the format as Int32, to be compared against the TorromexFormat ordinals.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexDataFormat")]
        public static extern Int32 DataFormat(IntPtr file, Int32 dataNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Here the block is a plain Int32; pass the TorromexBlock ordinal.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexDataBlockUtf16")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static extern String DataBlock(IntPtr file, Int32 dataNo, Int32 block, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns native UTF-16 text for one item. Release it through DataRelease with the same
        /// file and dataNo.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexDataFetchUtf16")]
        public static extern IntPtr DataFetch(IntPtr file, Int32 dataNo, UInt32 itemNo, bool raw, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// The UInt32[] is blittable and passed pinned. itemCount tells the native side how many
        /// entries to read, so for items {3, 7, 9} pass 3 and never more than itemArray.Length. The
        /// single result pointer goes back through DataRelease.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexDataFetchArrayUtf16")]
        public static extern IntPtr DataFetchArray(IntPtr file, Int32 dataNo, [MarshalAs(UnmanagedType.LPArray)] UInt32[] itemArray, UInt32 itemCount, bool raw, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Serves both DataFetch and DataFetchArray; the pointer must not be read afterward.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexDataReleaseUtf16")]
        public static extern bool DataRelease(IntPtr file, Int32 dataNo, IntPtr data, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Returns only a bool, marshaled from a 4-byte native BOOL. Transformer parameters are set
        /// separately through DataTransformerParam.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexDataTransformer")]
        public static extern bool DataTransformer(IntPtr file, Int32 dataNo, out TorromexWrapper.TorromexErr error);

        /// <summary>
        /// Sets one named transformer parameter on a data set; the result is reported only through
        /// error.
        /// </summary>
        [DllImport("torromex.dll", EntryPoint = "torromexDataTransformerParamUtf16")]
        public static extern void DataTransformerParam(IntPtr file, Int32 dataNo, [MarshalAs(UnmanagedType.LPWStr)] string paramName, [MarshalAs(UnmanagedType.LPWStr)] string paramValue, out TorromexWrapper.TorromexErr error);


        /// <summary>
        /// Treats traits as a bit set and match as one or more TorromexMatch flags; returns true when
        /// any requested flag is present, so a combined mask such as Prefix|Suffix (6) passes if
        /// the index supports only one of the two. For traits 3 and match 4 the result is false,
        /// and a match of 0 always yields false.
        /// </summary>
        public static bool IndexSupportsMatch(int traits, int match)
        {
            // Sensitivity bits do not need to appear in traits: with traits 2 and match 65538
            // (Prefix|CaseInsensitive), 2 & 65538 is 2, so the result is true.
            return (!((traits & match) == 0));
        }

        /// <summary>
        /// Reports whether the pattern contains '*' or '?' anywhere, with no escaping. "appl*" and
        /// "what?" both give true, "apple" gives false, an empty string gives false, and null
        /// throws NullReferenceException from the instance call.
        /// </summary>
        public static bool IsJokerExpression(string expression)
        {
            // IndexOfAny returns -1 when no character is found, so any position from 0 upward
            // counts as a joker.
            return expression.IndexOfAny(jokers) >= 0;
        }

        /// <summary>
        /// Reports whether the pattern contains '+' or '|', the characters treated here as boolean
        /// operators. This only detects the operators and does not check that the expression is
        /// well formed; syntax errors surface from the native side as
        /// torromexErrLogicalExpressionSyntax. A null expression throws, and an empty string returns
        /// false.
        /// </summary>
        public static bool IsLogicalExpression(string expression)
        {
            // This check is independent of IsJokerExpression, so a pattern such as "a*+b" is both
            // a joker and a logical expression.
            return expression.IndexOfAny(logicals) >= 0;
        }
    }
}
