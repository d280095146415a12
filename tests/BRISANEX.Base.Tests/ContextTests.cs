/*
 * Covers per-request state created by WebContext.New: culture-dependent links and language IDs,
 * Singleton instances scoped globally, per session and per request context, and the event
 * dispatcher. The dispatcher tests register handlers per event name and subscriber component, then
 * dispatch GenericEventArgs. They check duplicate registration, handlers that unregister during
 * dispatch, and a guard against events raised by a subscriber's own child module. Each test first
 * calls WebContext.New to set up its request.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BRISANEX.Base.Common;
using BRISANEX.Base.Enums;
using BRISANEX.Base.Helpers;
using telnorix.Application.Events;
using telnorix.Application.Interfaces;
using Xunit;

namespace BRISANEX.Base.Tests
{
    public class ContextTests
    {
        /// <summary>
        /// Empty type used only as the type argument for Singleton.
        /// </summary>
        public class Counter { }

        /// <summary>
        /// Visual module whose CallerModule points at its parent; the dispatcher's child guard
        /// reads it.
        /// </summary>
        private class ChildModule : IAppModuleVisual
        {
            public IComponent CallerModule { get; set; }
        }

        [Fact]
        public void ReleaseNotesLink_FollowsTheUiCulture()
        {
            WebContext.New("it");
            // With an Italian UI culture, ASM maps to the Italian page and ASE's link also
            // contains /Ita/. With de, ASM maps to a different page, and an unknown product code
            // gives an empty string.
            Assert.Equal("http://www.distributor.example/Ita/PRODOTTI/EMAIL-FAX-SMS/Archive-Server-for-MDaemon.htm", Evnevel.GetReleaseNotesLink("ASM"));
            Assert.Contains("/Ita/", Evnevel.GetReleaseNotesLink("ASE"));
            WebContext.New("de");
            Assert.Equal("http://www.distributor.example/Eng/Products/Archive-Server-for-MDaemon/Descrizione.htm", Evnevel.GetReleaseNotesLink("ASM"));
            Assert.Equal(string.Empty, Evnevel.GetReleaseNotesLink("XYZ"));
        }

        [Theory]
        [InlineData("it", 2)]
        [InlineData("fr-FR", 3)]
        [InlineData("de", 4)]
        [InlineData("es", 1)]
        public void LanguageId_ByUiCulture(string culture, int id)
        {
            WebContext.New(culture);
            Assert.Equal(id, LocalLanguage.GetLangID());
        }

        [Fact]
        public void Singletons_GlobalSessionAndContext()
        {
            var first = WebContext.New();
            var session = Singleton<Counter>.Session;
            // Session and Context each cache one instance per scope. Repeated reads return the
            // same object, while the two scopes hold different ones.
            var context = Singleton<Counter>.Context;
            Assert.Same(session, Singleton<Counter>.Session);
            Assert.Same(context, Singleton<Counter>.Context);
            Assert.NotSame(session, context);

            // A new request of the same session keeps the session one but not the context one.
            var second = WebContext.New();
            // Copying the first request's Session into the second keeps the session instance while
            // the context instance is new. A third request with its own session also gets a new
            // session instance.
            second.Session = first.Session;
            Assert.Same(session, Singleton<Counter>.Session);
            Assert.NotSame(context, Singleton<Counter>.Context);
            WebContext.New();
            Assert.NotSame(session, Singleton<Counter>.Session);

            Assert.Same(Singleton<Counter>.Global, Singleton<Counter>.Global);
        }

        [Fact]
        public void Dispatcher_RegisterDispatchUnregister()
        {
            WebContext.New();
            var module = new Component();
            var got = new List<string>();
            GenericEventHandler handler = (s, e) => got.Add(e.EventType);
            var d = BRISANEXEventHandler.Dispatcher;
            Assert.Same(d, BRISANEXEventHandler.Dispatcher);

            d.RegisterSubscriber("Saved", module, handler);
            // Registering the same event, subscriber and handler twice delivers only once, and
            // Deleted has no subscriber, so got ends with a single entry.
            d.RegisterSubscriber("Saved", module, handler);
            d.DispatchEvents(this, new GenericEventArgs("Saved"));
            d.DispatchEvents(this, new GenericEventArgs("Deleted"));
            Assert.Equal(new[] { "Saved" }, got);

            d.UnregisterSubscriber("Saved", module, handler);
            // Unregistering an event that was never registered does nothing. After Saved is
            // unregistered, the handler is no longer called.
            d.UnregisterSubscriber("Never", module, handler);
            d.DispatchEvents(this, new GenericEventArgs("Saved"));
            Assert.Single(got);
        }

        [Fact]
        public void Dispatcher_HandlerUnregisteringItself_NextSubscriberStillReceives()
        {
            WebContext.New();
            var d = BRISANEXEventHandler.Dispatcher;
            var once = new Component();
            int next = 0;
            GenericEventHandler self = null;
            // The handler removes itself while dispatch is running; the check below shows the next
            // subscriber is still called exactly once.
            self = (s, e) => d.UnregisterSubscriber("Closed", once, self);
            d.RegisterSubscriber("Closed", once, self);
            d.RegisterSubscriber("Closed", new Component(), (s, e) => next++);
            d.DispatchEvents(this, new GenericEventArgs("Closed"));
            Assert.Equal(1, next);
        }

        [Fact]
        public void Dispatcher_ChildLoopGuard_SkipsEventsFromTheSubscribersOwnChild()
        {
            WebContext.New();
            var parent = new Component();
            int guarded = 0, plain = 0;
            var d = BRISANEXEventHandler.Dispatcher;
            // The trailing true enables the child guard for this subscriber. An event sent by a
            // module whose CallerModule is this subscriber is skipped.
            d.RegisterSubscriber("Changed", parent, (s, e) => guarded++, true);
            d.RegisterSubscriber("Changed", new Component(), (s, e) => plain++);

            d.DispatchEvents(new ChildModule { CallerModule = parent }, new GenericEventArgs("Changed"));
            Assert.Equal(0, guarded);
            Assert.Equal(1, plain);
            // Events from a child of another component, or from a sender that is not a child
            // module, reach both handlers. That makes guarded 2 and plain 1 + 2 = 3.
            d.DispatchEvents(new ChildModule { CallerModule = new Component() }, new GenericEventArgs("Changed"));
            d.DispatchEvents(this, new GenericEventArgs("Changed"));
            Assert.Equal(2, guarded);
            Assert.Equal(3, plain);
        }

        [Fact]
        public void FireEvent_AndFireLoadMenuItemByID_ReachTheSubscribersWithTheirData()
        {
            WebContext.New();
            var received = new List<GenericEventArgs>();
            var d = BRISANEXEventHandler.Dispatcher;
            d.RegisterSubscriber("LoadMenuItemByID", new Component(), (s, e) => received.Add(e));
            d.RegisterSubscriber("Refresh", new Component(), (s, e) => received.Add(e));

            var par = new LoadMenuParams(BRISANEXMenuIDS.SEARCH, 3);
            // FireLoadMenuItemByID stores the params object itself under the key LoadMenuItemByID.
            // FireEvent turns each key-value pair into an EventData entry, and a null pair list
            // gives empty EventData.
            BRISANEXGlobalEvents.FireLoadMenuItemByID(this, par);
            EventNotificationHelper.FireEvent(this, "Refresh", new KeyValuePair<string, object>("page", 2), new KeyValuePair<string, object>("all", true));
            EventNotificationHelper.FireEvent(this, "Refresh", null);

            Assert.Equal(3, received.Count);
            Assert.Same(par, received[0].EventData["LoadMenuItemByID"]);
            Assert.Equal(2, received[1].EventData["page"]);
            Assert.Equal(true, received[1].EventData["all"]);
            Assert.Empty(received[2].EventData);
        }
    }
}
