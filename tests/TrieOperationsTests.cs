/*
 * Tests TrieOperations by loading word lists written to temporary files. The lists are then
 * queried by prefix, updated by typed words and round-tripped through SaveUpdateddictionary. Each
 * test builds its own trie, so there is no shared state.
 */
using System.Collections.Generic;
using System.IO;
using TrieDictionary;
using Xunit;

namespace Tests
{
    public class TrieOperationsTests
    {
        private static TrieOperations Load(string content)
        {
            // GetTempFileName creates an empty file, which WriteAllText then overwrites.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, content);
            TrieOperations trie = new TrieOperations();
            trie.InsertData(file);
            return trie;
        }

        private static TrieOperations SaveAndReload(TrieOperations trie)
        {
            string file = Path.GetTempFileName();
            trie.SaveUpdateddictionary(file);
            // Reloading through Load means the saved format must be one that InsertData reads
            // back.
            return Load(File.ReadAllText(file));
        }

        [Fact]
        public void InsertDataReadsBothLineEndsAndLinesWithNoCount()
        {
            // Has one CRLF line, one LF line, one blank line, which must be skipped, and one word
            // with no count, which must load with 0.
            TrieOperations trie = Load("cat 4\r\ncar 7\n\ncab\n");

            Dictionary<string, int> words = trie.getAutoCompletionPredictionList("ca");

            Assert.Equal(3, words.Count);
            Assert.Equal(4, words["cat"]);
            Assert.Equal(7, words["car"]);
            Assert.Equal(0, words["cab"]);
        }

        [Fact]
        public void SuggestionsAreTheWordsUnderThePrefix()
        {
            TrieOperations trie = Load("hello 5\nhelp 3\nhat 2\n");

            Dictionary<string, int> words = trie.getAutoCompletionPredictionList("hel");

            Assert.Equal(new Dictionary<string, int> { { "hello", 5 }, { "help", 3 } }, words);
            // A prefix that is itself a whole word returns that word.
            Assert.Equal(new Dictionary<string, int> { { "hello", 5 } }, trie.getAutoCompletionPredictionList("hello"));
            Assert.Empty(trie.getAutoCompletionPredictionList("hex"));
            // An empty prefix gives no suggestions rather than the whole list.
            Assert.Empty(trie.getAutoCompletionPredictionList(""));
        }

        [Fact]
        public void UpdateWordFrequencyRaisesAKnownWordAndAddsANewOne()
        {
            TrieOperations trie = Load("hello 5\nhelp 3\n");

            trie.UpdateWordFrequency("hello");
            trie.UpdateWordFrequency("dog");

            Assert.Equal(6, trie.getAutoCompletionPredictionList("hel")["hello"]);
            Assert.Equal(1, trie.getAutoCompletionPredictionList("do")["dog"]);
        }

        [Fact]
        public void TypedWordLongerThanAKnownLeafWordStartsAtOne()
        {
            TrieOperations trie = Load("cat 4\n");

            // "cats" grows a new branch below the leaf word "cat"; "cats" starts at 1, and "cat"
            // must keep its count of 4 through a save and reload.
            trie.UpdateWordFrequency("cats");

            Assert.Equal(1, trie.getAutoCompletionPredictionList("cat")["cats"]);
            Assert.Equal(4, SaveAndReload(trie).getAutoCompletionPredictionList("ca")["cat"]);
        }

        [Fact]
        public void TypedPrefixOfAKnownWordIsSavedAsAWord()
        {
            TrieOperations trie = Load("hello 5\n");

            trie.UpdateWordFrequency("hell");

            // "hell" sits inside "hello" and must be marked as a word of its own, or the saved
            // list would drop it.
            Assert.Equal(1, SaveAndReload(trie).getAutoCompletionPredictionList("hel")["hell"]);
        }

        [Fact]
        public void SavedListLoadsBackWithTheSameWordsAndCounts()
        {
            TrieOperations trie = Load("hello 5\nhelp 3\nhat 2\n");

            TrieOperations reloaded = SaveAndReload(trie);

            Assert.Equal(trie.getAutoCompletionPredictionList("h"), reloaded.getAutoCompletionPredictionList("h"));
        }

        [Fact]
        public void SaveIntoAMissingFolderThrows()
        {
            TrieOperations trie = Load("hello 5\n");

            // The folder under the temp path does not exist, so writing fails with an IOException
            // subtype (DirectoryNotFoundException).
            Assert.ThrowsAny<IOException>(() => trie.SaveUpdateddictionary(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "words.txt")));
        }
    }
}
