using System.Collections.Specialized;
using Xunit;

namespace SyneTro.Tests
{
    // The market watch binds to ObservableDictionary buffers: a list view removes the row at the
    // index the event carries, so that index must be the key's place before it goes.
    public class QuotesBufferTests
    {
        [Fact]
        public void RemoveReportsTheIndexTheKeyHadAndDuplicateAddsAreIgnored()
        {
            var buffer = new ObservableDictionary<string, double>();
            var seen = new System.Collections.Generic.List<NotifyCollectionChangedEventArgs>();
            buffer.CollectionChanged += (s, e) => seen.Add(e);

            buffer.Add("EURUSD", 1.1);
            buffer.Add("GOLD", 2000);
            buffer.Add("GOLD", 2100);
            buffer.Remove("GOLD");
            buffer.Remove("MISSING");

            Assert.Equal(3, seen.Count);
            Assert.Equal(1, seen[1].NewStartingIndex);
            Assert.Equal(NotifyCollectionChangedAction.Remove, seen[2].Action);
            Assert.Equal(1, seen[2].OldStartingIndex);
            Assert.Equal(2000d, seen[2].OldItems[0]);
            Assert.Single(buffer);
        }
    }
}
