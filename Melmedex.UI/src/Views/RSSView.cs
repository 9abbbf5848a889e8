/*
 * Registers a view that downloads an RSS document, turns it into an RssFeed holding RssItem
 * children, and shows it as generated HTML in an HtmlViewer. The constructor routes link clicks to
 * UIManager.OpenURL and then calls ShowRSSFeed, so the feed is fetched while the view is being
 * built. GetRssFeed walks rss, channel and item nodes in turn, and GetRssItem fills each item,
 * using RSSFeedDateTime to read pubDate. That helper rewrites a trailing zone name into a numeric
 * offset before trying a fixed list of exact formats. Network, XML and structure exceptions are
 * caught and their messages are shown in the page in place of the rest of the feed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Attributes;
 
namespace Melmedex.UI.Views
{
    /// <summary>
    /// Makes the view available under ViewName in the Other category.
    /// </summary>
    [RegisterView(ViewName, ViewCategory.Other)]
    public class RSSView : Melmedex.UI.Views.View
    {
        public const string ViewName = "RSS";
        /// <summary>
        /// The control that displays the generated HTML and raises link clicks.
        /// </summary>
        HtmlViewer _htmlViewer;

        static RSSView()
        {
        }


        public RSSView(string name)
            : base(name)
        {
            _tabText = ViewName;
            _htmlViewer = new HtmlViewer();
            _htmlViewer.LinkClicked += new HtmlViewerLinkClickedEventDelegate(_htmlViewer_LinkClicked);
            this.Control = _htmlViewer;

            // The page is built here, so a slow or unreachable feed delays the end of
            // construction.
            ShowRSSFeed();
        }

        /// <summary>
        /// Probes reachability by opening and closing a TCP connection to the host and port; any
        /// exception, including name resolution failure, yields false.
        /// </summary>
        internal static bool TestInternetConnection(string urlString, int port)
        {
            try
            {
                System.Net.Sockets.TcpClient clientSocket = new System.Net.Sockets.TcpClient(urlString, port);
                clientSocket.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        void _htmlViewer_LinkClicked(object sender, HtmlViewerLinkClickedEventArgs args)
        {
            // Hands the clicked address to the application's URL opener.
            UIManager.Instance.OpenURL(args.URL);
        }

        void ShowRSSFeed()
        {
            string urlString = "http://www.news-feed.example/rss/conference.rss";
            StringBuilder buffer = new StringBuilder();
            // The style block is written ahead of the html tag and sets fonts, colors, link styles
            // and the separator look for the page.
            buffer.Append("<style type=\"text/css\">hr{border: 0; color: #C0C0C0; background-color: #C0C0C0; height: 1px; width: 100%;} body{background-color: #FFFFFF; font-size: 12px; margin-left: 10px; margin-right: 10px; margin-top: 10px} td{background-color: #404040;} table{border-collapse: separate; border-spacing: 0px;} p{ font-family: Arial;} A:hover{color: #A49EFF;} A:link{color: #4A3AFF;} A:visited{color: #4A3AFF;} A{text-decoration:none;}</style>");
            buffer.Append("<html><body>");
            {
                try
                {
                    // -1 disables the age filter in GetRssItem, so every item is kept.
                    var xml = GetRssFeed(urlString, -1);
                    // Feed text is HTML-encoded before insertion, and item links are
                    // attribute-encoded, so markup in the feed is shown as text.
                    buffer.AppendFormat("<h2>{0}</h2><h4>{1}</h4><hr><br>", System.Web.HttpUtility.HtmlEncode(xml.Title), System.Web.HttpUtility.HtmlEncode(xml.Description));
                    foreach (var item in xml.Items)
                    {
                        buffer.Append("<p>");
                        buffer.AppendFormat("<a href=\"{0}\">", System.Web.HttpUtility.HtmlAttributeEncode(item.Link));
                        buffer.Append(System.Web.HttpUtility.HtmlEncode(item.Title));
                        buffer.Append("</a><br>");
                        buffer.Append(System.Web.HttpUtility.HtmlEncode(item.Description));
                        buffer.Append("</p>");
                    }
                }
                catch (System.Net.WebException e)
                {

                    // A failure stops the loop; any HTML already appended stays in the page, and
                    // the exception message follows it. Other exception types are not caught here
                    // and leave the constructor.
                    buffer.Append(e.Message);
                }
                catch (XmlException e)
                {
                    buffer.Append(System.Web.HttpUtility.HtmlEncode(e.Message));
                }
                catch (InvalidOperationException e)
                {
                    buffer.Append(System.Web.HttpUtility.HtmlEncode(e.Message));
                }
            }
            buffer.Append("</font></body></html>");
            _htmlViewer.Html = buffer.ToString();
        }

        /// <summary>
        /// Holds channel-level values as raw element text; a field stays null when its element is
        /// absent, and Items starts empty.
        /// </summary>
        public class RssFeed
        {
            public string Title;
            public string Description;
            public string Language;
            public string Copyright;
            public string Webmaster;
            public string PubDate;
            public string LastBuildDate;
            public string Category;
            public string Generator;
            public string Ttl;
            public string Rating;
            public string Skiphours;
            public string Skipdays;
            public string ManagingEditor;
            public List<RssItem> Items;

            public RssFeed()
            {
                Items = new List<RssItem>();
            }

        }

        /// <summary>
        /// Holds one item's values, HTML-decoded except Guid, plus a back reference to the feed
        /// that owns it.
        /// </summary>
        public class RssItem
        {
            RssFeed _feed;
            public string Title;
            public string Description;
            public string Link;
            public string Author;
            public string Comments;
            public string Pubdate;
            public string Guid;

            /// <summary>
            /// Keeps the parameterless form private, so every item is created with its feed.
            /// </summary>
            private RssItem() { }

            public RssItem(RssFeed feed)
            {
                _feed = feed;
            }

            public RssFeed Feed
            {
                get { return _feed; }
            }
        }

        /// <summary>
        /// Loads the document from the URL, then takes the first top-level "rss" node with children
        /// and, inside it, the first "channel" node with children. Either missing throws
        /// InvalidOperationException, which ShowRSSFeed turns into a message.
        /// </summary>
        internal static RssFeed GetRssFeed(string url, int maxAgeInDays)
        {
            XmlTextReader reader = new XmlTextReader(url);
            // DTDs are ignored and, with no XmlResolver, no external resources are fetched while
            // loading.
            reader.DtdProcessing = DtdProcessing.Ignore;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(reader);
            XmlNode root = null;
            for (int i = 0; i < doc.ChildNodes.Count; i++)
            {
                if (doc.ChildNodes[i].Name == "rss" && doc.ChildNodes[i].ChildNodes.Count > 0)
                {
                    root = doc.ChildNodes[i];
                    break;
                }
            }
            if (root == null)
            {
                throw new InvalidOperationException(SystemMessage.Format("No RSS feed node found."));
            }

            XmlNode channel = null;
            for (int i = 0; i < root.ChildNodes.Count; i++)
            {
                if (root.ChildNodes[i].Name == "channel" && root.ChildNodes[i].ChildNodes.Count > 0)
                {
                    channel = root.ChildNodes[i];
                    break;
                }
            }
            if (channel == null)
            {
                throw new InvalidOperationException(SystemMessage.Format("No channel node found"));
            }

            RssFeed feed = new RssFeed();
            // Element names are matched case-sensitively and unknown ones are ignored; a repeated
            // element overwrites the earlier value, so the last one wins.
            for (int i = 0; i < channel.ChildNodes.Count; i++)
            {
                switch (channel.ChildNodes[i].Name)
                {
                    case "title":
                        feed.Title = channel.ChildNodes[i].InnerText;
                        break;
                    case "description":
                        feed.Description = channel.ChildNodes[i].InnerText;
                        break;
                    case "language":
                        feed.Language = channel.ChildNodes[i].InnerText;
                        break;
                    case "copyright":
                        feed.Copyright = channel.ChildNodes[i].InnerText;
                        break;
                    case "webmaster":
                        feed.Webmaster = channel.ChildNodes[i].InnerText;
                        break;
                    case "pubDate":
                        feed.PubDate = channel.ChildNodes[i].InnerText;
                        break;
                    case "lastBuildDate":
                        feed.LastBuildDate = channel.ChildNodes[i].InnerText;
                        break;
                    case "category":
                        feed.Category = channel.ChildNodes[i].InnerText;
                        break;
                    case "generator":
                        feed.Generator = channel.ChildNodes[i].InnerText;
                        break;
                    case "ttl":
                        feed.Ttl = channel.ChildNodes[i].InnerText;
                        break;
                    case "rating":
                        feed.Rating = channel.ChildNodes[i].InnerText;
                        break;
                    case "skipHours":
                        feed.Skiphours = channel.ChildNodes[i].InnerText;
                        break;
                    case "skipDays":
                        feed.Skipdays = channel.ChildNodes[i].InnerText;
                        break;
                    case "managingEditor":
                        feed.ManagingEditor = channel.ChildNodes[i].InnerText;
                        break;
                    case "item":
                        // A null result means the item was too old for maxAgeInDays and is left
                        // out.
                        var rssNode = GetRssItem(feed, channel.ChildNodes[i], maxAgeInDays);
                        if (rssNode != null)
                        {
                            feed.Items.Add(rssNode);
                        }
                        break;
                    default:
                        // Do nothing.
                        break;
                }

            }
            return feed;
        }

        /// <summary>
        /// Fills an item from its child elements. It returns null as soon as a pubDate older than
        /// maxAgeInDays is seen, discarding the item even if more fields follow.
        /// </summary>
        static RssItem GetRssItem(RssFeed feed, XmlNode xmlNode, int maxAgeInDays)
        {
            var item = new RssItem(feed);
            for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
            {
                switch (xmlNode.ChildNodes[i].Name)
                {
                    case "title":
                        // Decoding turns entities into plain text; ShowRSSFeed encodes again when
                        // writing the page.
                        item.Title = System.Web.HttpUtility.HtmlDecode(xmlNode.ChildNodes[i].InnerText);
                        break;
                    case "description":
                        item.Description = System.Web.HttpUtility.HtmlDecode(xmlNode.ChildNodes[i].InnerText);
                        break;
                    case "link":
                        item.Link = System.Web.HttpUtility.HtmlDecode(xmlNode.ChildNodes[i].InnerText);
                        break;
                    case "author":
                        item.Author = System.Web.HttpUtility.HtmlDecode(xmlNode.ChildNodes[i].InnerText);
                        break;
                    case "comments":
                        item.Comments = System.Web.HttpUtility.HtmlDecode(xmlNode.ChildNodes[i].InnerText);
                        break;
                    case "pubDate":
                        var strDate = xmlNode.ChildNodes[i].InnerText;
                        if (!string.IsNullOrEmpty(strDate))
                        {
                            DateTime pubDate;
                            // Age is counted in whole days through TimeSpan.Days: with
                            // maxAgeInDays 7, an item published 8 days 3 hours ago gives 8 > 7 and
                            // is dropped, while 7 days 23 hours gives 7 and is kept. A negative
                            // maxAgeInDays skips the check.
                            if (RSSFeedDateTime.TryParse(strDate, out pubDate))
                            {
                                // if a maxAge filter has been specified
                                if (maxAgeInDays >= 0 && (DateTime.Now - pubDate).Days > maxAgeInDays)
                                    return null;
                                // A parsed date is stored as local time, formatted with the
                                // current culture.
                                item.Pubdate = (pubDate.ToLocalTime().ToString());
                            }
                            else
                            {
                                // A date that fits none of the patterns is shown as the localized
                                // word "Unknown".
                                item.Pubdate = Melmedex.Core.Locale.Message.Format("Unknown");
                            }
                        }
                        else
                        {
                            // An empty pubDate element leaves an empty string rather than null.
                            item.Pubdate = string.Empty; // recommended to hide date.
                        }
                        break;
                    case "guid":
                        // Guid is kept as raw text, without HTML decoding.
                        item.Guid = xmlNode.ChildNodes[i].InnerText;
                        break;
                    default:
                        // Do nothing.
                        break;
                }
            }
            return item;
        }

        /// <summary>
        /// Reads and writes RFC 822 style dates. It first replaces zone names with numeric offsets,
        /// then parses with a list of exact invariant-culture patterns.
        /// </summary>
        internal class RSSFeedDateTime
        {
            /// <summary>
            /// Used only for output: with a UTC value, K writes "Z" as the zone.
            /// </summary>
            private const string _rfc822Format = "ddd, dd MMM yyyy HH:mm:ss K";
            /// <summary>
            /// An empty array marks the pattern list as not yet built.
            /// </summary>
            private static string[] _dateTimeFormats = new string[] { };

            internal static string Rfc822Format
            {
                get { return _rfc822Format; }
            }
            internal static string[] Rfc822Patterns
            {
                get
                {
                    // The list is built on first use and the same array is returned afterwards.
                    if (_dateTimeFormats.Length > 0)
                    {
                        return _dateTimeFormats;
                    }
                    // Patterns 0–31 come in four blocks of eight: dd with yyyy, dd with yy, d with
                    // yyyy, and d with yy. Each block runs from seven fractional-second digits
                    // down to none, always with a weekday and a trailing offset. Pattern 32 is an
                    // ISO form with seven fractional digits, and 33 and 34 are the invariant
                    // universal sortable and sortable patterns.
                    _dateTimeFormats = new string[35];
                    _dateTimeFormats[0] = "ddd',' dd MMM yyyy HH':'mm':'ss'.'fffffff zzzz";
                    _dateTimeFormats[1] = "ddd',' dd MMM yyyy HH':'mm':'ss'.'ffffff zzzz";
                    _dateTimeFormats[2] = "ddd',' dd MMM yyyy HH':'mm':'ss'.'fffff zzzz";
                    _dateTimeFormats[3] = "ddd',' dd MMM yyyy HH':'mm':'ss'.'ffff zzzz";
                    _dateTimeFormats[4] = "ddd',' dd MMM yyyy HH':'mm':'ss'.'fff zzzz";
                    _dateTimeFormats[5] = "ddd',' dd MMM yyyy HH':'mm':'ss'.'ff zzzz";
                    _dateTimeFormats[6] = "ddd',' dd MMM yyyy HH':'mm':'ss'.'f zzzz";
                    _dateTimeFormats[7] = "ddd',' dd MMM yyyy HH':'mm':'ss zzzz";
                    _dateTimeFormats[8] = "ddd',' dd MMM yy HH':'mm':'ss'.'fffffff zzzz";
                    _dateTimeFormats[9] = "ddd',' dd MMM yy HH':'mm':'ss'.'ffffff zzzz";
                    _dateTimeFormats[10] = "ddd',' dd MMM yy HH':'mm':'ss'.'fffff zzzz";
                    _dateTimeFormats[11] = "ddd',' dd MMM yy HH':'mm':'ss'.'ffff zzzz";
                    _dateTimeFormats[12] = "ddd',' dd MMM yy HH':'mm':'ss'.'fff zzzz";
                    _dateTimeFormats[13] = "ddd',' dd MMM yy HH':'mm':'ss'.'ff zzzz";
                    _dateTimeFormats[14] = "ddd',' dd MMM yy HH':'mm':'ss'.'f zzzz";
                    _dateTimeFormats[15] = "ddd',' dd MMM yy HH':'mm':'ss zzzz";
                    _dateTimeFormats[16] = "ddd',' d MMM yyyy HH':'mm':'ss'.'fffffff zzzz";
                    _dateTimeFormats[17] = "ddd',' d MMM yyyy HH':'mm':'ss'.'ffffff zzzz";
                    _dateTimeFormats[18] = "ddd',' d MMM yyyy HH':'mm':'ss'.'fffff zzzz";
                    _dateTimeFormats[19] = "ddd',' d MMM yyyy HH':'mm':'ss'.'ffff zzzz";
                    _dateTimeFormats[20] = "ddd',' d MMM yyyy HH':'mm':'ss'.'fff zzzz";
                    _dateTimeFormats[21] = "ddd',' d MMM yyyy HH':'mm':'ss'.'ff zzzz";
                    _dateTimeFormats[22] = "ddd',' d MMM yyyy HH':'mm':'ss'.'f zzzz";
                    _dateTimeFormats[23] = "ddd',' d MMM yyyy HH':'mm':'ss zzzz";
                    _dateTimeFormats[24] = "ddd',' d MMM yy HH':'mm':'ss'.'fffffff zzzz";
                    _dateTimeFormats[25] = "ddd',' d MMM yy HH':'mm':'ss'.'ffffff zzzz";
                    _dateTimeFormats[26] = "ddd',' d MMM yy HH':'mm':'ss'.'fffff zzzz";
                    _dateTimeFormats[27] = "ddd',' d MMM yy HH':'mm':'ss'.'ffff zzzz";
                    _dateTimeFormats[28] = "ddd',' d MMM yy HH':'mm':'ss'.'fff zzzz";
                    _dateTimeFormats[29] = "ddd',' d MMM yy HH':'mm':'ss'.'ff zzzz";
                    _dateTimeFormats[30] = "ddd',' d MMM yy HH':'mm':'ss'.'f zzzz";
                    _dateTimeFormats[31] = "ddd',' d MMM yy HH':'mm':'ss zzzz";
                    _dateTimeFormats[32] = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK";
                    _dateTimeFormats[33] = DateTimeFormatInfo.InvariantInfo.UniversalSortableDateTimePattern;
                    _dateTimeFormats[34] = DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern;
                    return _dateTimeFormats;
                }
            }

            /// <summary>
            /// Strict form of TryParse: an empty or null string throws ArgumentException, and an
            /// unparseable one throws FormatException.
            /// </summary>
            internal static DateTime Parse(string s)
            {
                if (string.IsNullOrEmpty(s))
                {
                    throw new ArgumentException(SystemMessage.Format("Argument s is null or empty"), "s");
                }
                DateTime result;
                if (TryParse(s, out result))
                {
                    return result;
                }
                throw new FormatException(string.Format((IFormatProvider)null, "{0} is not a valid RFC 822 string representation of a date and time.", new object[] { s }));
            }

            /// <summary>
            /// Rewrites a trailing zone token into a numeric offset without changing the clock
            /// time; the check ignores case. Everything up to and including the space before the
            /// token is kept, so "... 04:00:00 EST" becomes "... 04:00:00 -05:00". The single
            /// letters A, M, N and Y map to -01:00, -12:00, +01:00 and +12:00. Any string not
            /// ending in a listed token, such as one already carrying a numeric offset, is returned
            /// unchanged.
            /// </summary>
            internal static string ConvertToLocal(string s)
            {
                if (string.IsNullOrEmpty(s))
                {
                    throw new ArgumentException(SystemMessage.Format("Argument s is null or empty"), "s");
                }
                string converted = string.Empty;
                if (s.EndsWith(" UT", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" UT") + 1) + "+00:00";
                }
                else if (s.EndsWith(" GMT", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" GMT") + 1) + "+00:00";
                }
                else if (s.EndsWith(" EST", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" EST") + 1) + "-05:00";
                }
                else if (s.EndsWith(" EDT", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" EDT") + 1) + "-04:00";
                }
                else if (s.EndsWith(" CST", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" CST") + 1) + "-06:00";
                }
                else if (s.EndsWith(" CDT", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" CDT") + 1) + "-05:00";
                }
                else if (s.EndsWith(" MST", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" MST") + 1) + "-07:00";
                }
                else if (s.EndsWith(" MDT", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" MDT") + 1) + "-06:00";
                }
                else if (s.EndsWith(" PST", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" PST") + 1) + "-08:00";
                }
                else if (s.EndsWith(" PDT", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" PDT") + 1) + "-07:00";
                }
                else if (s.EndsWith(" Z", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" Z") + 1) + "+00:00";
                }
                else if (s.EndsWith(" A", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" A") + 1) + "-01:00";
                }
                else if (s.EndsWith(" M", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" M") + 1) + "-12:00";
                }
                else if (s.EndsWith(" N", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" N") + 1) + "+01:00";
                }
                else if (s.EndsWith(" Y", StringComparison.OrdinalIgnoreCase))
                {
                    converted = s.Substring(0, s.LastIndexOf(" Y") + 1) + "+12:00";
                }
                else
                {
                    converted = s;
                }
                return converted;
            }

            /// <summary>
            /// Formats a UTC value with the invariant culture, so weekday and month names are in
            /// English and the zone prints as "Z". A Local or Unspecified Kind throws
            /// ArgumentException.
            /// </summary>
            internal static string ToString(DateTime utcDateTime)
            {
                if (utcDateTime.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException(SystemMessage.Format("DateTime must be in Utc format"));
                }
                return utcDateTime.ToString(Rfc822Format, DateTimeFormatInfo.InvariantInfo);
            }

            /// <summary>
            /// Returns false with DateTime.MinValue for empty or unmatched input. On success,
            /// AdjustToUniversal applies the parsed offset, so 04:00:00 at -05:00 becomes 09:00:00,
            /// and the Kind is set to Utc so the later ToLocalTime call converts correctly.
            /// </summary>
            internal static bool TryParse(string s, out DateTime result)
            {
                result = DateTime.MinValue;
                if (!string.IsNullOrEmpty(s))
                {
                    DateTime dtvalue;
                    if (DateTime.TryParseExact(ConvertToLocal(s), Rfc822Patterns, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out dtvalue))
                    {
                        result = DateTime.SpecifyKind(dtvalue, DateTimeKind.Utc);
                        return true;
                    }
                }
                return false;
            }
        }
   }
}
