/*
 * Checks event delivery and localized message formatting. EventManager hands each published event
 * to the observers whose filter matches its topic, high priority first. PublishAndWait delivers on
 * the caller's thread before returning, and Publish delivers later on another thread.
 * Message.Format asks the current translation provider first and formats with the thread's
 * culture; the test restores both shared settings afterwards.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melviren.Rsm.Localization;
using Xunit;

namespace Melmedex.Tests
{
    public class CoreEventsTests
    {
        /// <summary>
        /// Appends its name to a shared log under a lock and remembers the thread it ran on, so
        /// tests can check both order and delivery thread.
        /// </summary>
        private class Recorder : IEventObserver
        {
            private readonly string _name;
            private readonly List<string> _log;
            public Thread Thread;
            public Recorder(string name, List<string> log) { _name = name; _log = log; }
            public void Receive(IEvent eventInfo) { Thread = Thread.CurrentThread; lock (_log) _log.Add(_name); }
        }

        [Fact]
        public void EventsReachMatchingObserversHighPriorityFirst()
        {
            var log = new List<string>();
            var manager = new EventManager("Test", null, true);
            manager.Subscribe(new Recorder("normal", log));
            // Subscribed after normal, so receiving first shows that priority, not subscription
            // order, decides.
            manager.Subscribe(new EventObserverProxy(new Recorder("high", log), new StandardTopicFilter("Project"), EventObserverPriority.High));
            // The VIEW filter does not match the event's Project topic, so this observer never
            // logs.
            manager.Subscribe(new Recorder("otherTopic", log), new StandardTopicFilter("VIEW"));
            var gone = new Recorder("unsubscribed", log);
            manager.Subscribe(gone);
            manager.Unsubscribe(gone);

            manager.PublishAndWait(new StandardEvent("Saved", "Project", "test"));

            // Only the two matching subscribers log; the unsubscribed one and the VIEW one are
            // absent.
            Assert.Equal(new[] { "high", "normal" }, log);
        }

        [Fact]
        public void PublishAndWaitReturnsAfterObserversRanWhilePublishDeliversLater()
        {
            var log = new List<string>();
            var manager = new EventManager("Test", null, false);
            var observer = new Recorder("o", log);
            manager.Subscribe(observer);

            manager.PublishAndWait(new StandardEvent("A", "Project", "test"));
            Assert.Single(log);
            // PublishAndWait ran the observer on the calling thread.
            Assert.Same(Thread.CurrentThread, observer.Thread);

            manager.Publish(new StandardEvent("B", "Project", "test"));
            // Polls up to 100 times 20 ms, about two seconds, for the deferred delivery.
            for (int i = 0; i < 100 && log.Count < 2; i++)
                Thread.Sleep(20);
            Assert.Equal(2, log.Count);
            // Publish delivered on a different thread from the caller.
            Assert.NotSame(Thread.CurrentThread, observer.Thread);
            manager.Stop();
        }

        private class German : ITranslationProvider
        {
            /// <summary>
            /// Translates just one message and returns null for any other, which leaves that text
            /// untranslated.
            /// </summary>
            public string Translate(string msg, string context) { return msg == "{0} of {1} done" ? "{0} von {1} fertig" : null; }
            public void AddTranslationFile(string file) { }
            public void Clear() { }
        }

        [Fact]
        public void MessageFormatTranslatesThenFormatsInCurrentCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            MessageObj saved = Message.MessageObject;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Message.MessageObject = new MessageObj("de", saved.TranslationHelper);
                Message.MessageObject.SetTranslationProvider(new German());
                // The de-DE culture writes 2.5 as 2,5 after the template is translated.
                Assert.Equal("2,5 von 4 fertig", Message.Format("{0} of {1} done", 2.5, 4));
                Assert.Equal("Untranslated 1,5", Message.Format("Untranslated {0}", 1.5));
            }
            finally
            {
                // The message object and culture are shared static state, so they are put back
                // even if an assertion fails.
                Message.MessageObject = saved;
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
