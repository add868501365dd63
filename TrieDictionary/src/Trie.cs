using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// trie datastructure for fast read and faster word frequncy Update using DFS
/// </summary>


namespace TrieDictionary
{
    class Trie
    {
        TrieNode rootNode;
        TrieNode currNode;
        TrieNode newNode;
        List<string> prefixes;
        Dictionary<string, int> prefixesDict;
        string szWordFrequencyList = string.Empty;

        public Trie()
        {
            rootNode = new TrieNode();
            prefixesDict = new Dictionary<string, int>();
        }
        /// <summary>
        /// insert the new node into trie with the corresponing frequency
        /// </summary>
        /// <param name="str"></param>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public bool InsertNode(string str, int frequency)
        {
            bool bRet = false;
            List<TrieNode> trieNodes = new List<TrieNode>();
            currNode = rootNode;
            // Walks the word one character at a time, creating child nodes where missing, so every
            // prefix of the word ends up with its own node.
            for (int i = 0; i < str.Length; i++)
            {
                if (currNode.trieNodeList == null)
                {
                    // Children and the suggestion cache are created together, so a node that has
                    // children always has a frequentWords dictionary.
                    currNode.trieNodeList = new Dictionary<char, TrieNode>();
                    currNode.frequentWords = new Dictionary<string, int>();
                }
                if (!currNode.trieNodeList.ContainsKey(str[i]))
                {
                    newNode = new TrieNode();
                    currNode.trieNodeList.Add(str[i], newNode);
                    currNode = newNode;
                }
                else
                    currNode = currNode.trieNodeList[str[i]];
                // Collects the node for every prefix of the word, which is then given the word as
                // a cached suggestion.
                trieNodes.Add(currNode);
                if (i == str.Length - 1)
                    currNode.frequency = frequency;
            }

            for (int i = 0; i < trieNodes.Count; i++)
            {
                TrieNode trieNode = trieNodes[i];
                // The word is cached only while a prefix node holds fewer than 5 words, so the
                // first five words loaded through a prefix fill it no matter their counts.
                if ((trieNode.frequentWords != null) && (!trieNode.frequentWords.ContainsKey(str)) && trieNode.frequentWords.Count < 5)
                {
                    trieNode.frequentWords.Add(str, frequency);
                }
            }
            currNode.EndOfWord = true;

            // Always returns false, so callers cannot learn from the result whether the word was
            // new.
            return bRet;
        }
        /// <summary>
        /// currently not in use
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool DeleteNode(string str)
        {
            bool bRet = false;
            return bRet;
        }
        /// <summary>
        /// returns the dictionary indexed with suggestion strings which contains the prefix
        /// </summary>
        /// <param name="szPrefix"></param>
        /// <returns></returns>
        public Dictionary<string, int> getPrefixList(string szPrefix)
        {
            TrieNode node = rootNode;
            // A new dictionary is built on every call, so a result from an earlier call is not
            // changed by later lookups.
            prefixesDict = new Dictionary<string, int>();
            int counter = 0;
            for (counter = 0; counter < szPrefix.Length; counter++)
            {
                // Stops at the first character with no matching child; the check below then finds
                // counter short of the prefix length and returns an empty result.
                if ((node.trieNodeList == null) || !node.trieNodeList.ContainsKey(szPrefix[counter]))
                    break;
                else
                    node = node.trieNodeList[szPrefix[counter]];
            }
            // The cached words of the prefix node come first, and the depth-first walk then adds
            // more words without overwriting those cached counts.
            // A word with no longer words after it has no cache, and the walk alone finds it.
            if (counter == szPrefix.Length)
            {
                if (node.frequentWords != null)
                    foreach (var kvp in node.frequentWords)
                    {
                        prefixesDict.Add(kvp.Key, kvp.Value);
                    }
                getWords(node, szPrefix);
            }
            return prefixesDict;

        }
        /// <summary>
        /// recursive dfs funcion to find all words whose prefix is szPrefix
        /// it returns after reading 100 words
        /// </summary>
        /// <param name="trieNode"></param>
        /// <param name="szPrefix"></param>
        private void getWords(TrieNode trieNode, string szPrefix)
        {
            if (trieNode.EndOfWord)
            {
                if (!prefixesDict.ContainsKey(szPrefix))
                    prefixesDict.Add(szPrefix, trieNode.frequency);
                // Once more than 20 suggestions are collected, the children of a word node are
                // skipped, but its sibling branches are still visited.
                if (prefixesDict.Count > 20)
                    return;
            }
            if (trieNode.trieNodeList != null)
            {
                foreach (KeyValuePair<char, TrieNode> node in trieNode.trieNodeList)
                {
                    // The child's character is appended before the recursive call and removed
                    // after it, so szPrefix spells the path to the current node at each step.
                    szPrefix = szPrefix + node.Key;
                    getWords(node.Value, szPrefix);
                    szPrefix = szPrefix.Remove(szPrefix.Length - 1);
                    // Stops visiting more siblings once over 100 suggestions are collected; deeper
                    // calls can still add some before this check runs.
                    if (prefixesDict.Count > 100)
                        break;
                }
            }
        }
        /// <summary>
        /// updates the frequency of each node in the string  upto the last word as word is uniiquely identified by the last character TrieNode
        /// this functins ipdates the frequentWords dictionary in all TrieNode so that  we can add this updated frequent word dictionary in getprefixfunction
        /// </summary>
        /// <param name="str"></param>
        public void UpdateWordfrequency(string str)
        {
            bool toInsert = false;

            List<TrieNode> trieNodes = new List<TrieNode>();
            TrieNode trieNode = rootNode;
            prefixes = new List<string>();

            // If every character is found, the final node marks the word and its count is raised;
            // otherwise the word is inserted with a count of 1.
            for (int i = 0; i < str.Length; i++)
            {
                //insert if tire is empty or subprefix word is not in trie so far
                if (trieNode.trieNodeList == null)
                {
                    InsertNode(str, 1);
                    toInsert = false;
                    break;
                }
                if (trieNode.trieNodeList.ContainsKey(str[i]))
                {
                    trieNode = trieNode.trieNodeList[str[i]];
                    trieNodes.Add(trieNode);
                    toInsert = true;
                }
                else
                {
                    InsertNode(str, 1);
                    toInsert = false;
                    break;
                }
            }
            if (toInsert)
            {
                // A word that is only a prefix of longer words starts from a count of 0 here, so
                // its first use gives it a count of 1 and marks it as a word end.
                trieNode.EndOfWord = true;
                trieNode.frequency = trieNode.frequency + 1;
                updateNodeFrequentWordsList(trieNodes, str, trieNode.frequency);
            }
        }

        private void updateNodeFrequentWordsList(List<TrieNode> trieNodes, string word, int frequency)
        {
            for (int i = 0; i < trieNodes.Count; i++)
            {
                TrieNode trieNode = trieNodes[i];
                if (trieNode.frequentWords != null)
                {
                    if (!trieNode.frequentWords.ContainsKey(word))
                    {
                        trieNode.frequentWords.Add(word, frequency);
                    }
                    else
                    {
                        trieNode.frequentWords[word] = frequency;
                    }
                    // Re-sorts by count, highest first, and keeps at most 10 entries, so a count
                    // that grows can push a word into a prefix's top list.
                    trieNode.frequentWords = trieNode.frequentWords.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
                    if (trieNode.frequentWords.Count > 10)
                        trieNode.frequentWords = trieNode.frequentWords.Take(10).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                }
            }
        }
        /// <summary>
        /// it overrides the existing file with new data from trie using tarverse funciton
        /// </summary>
        /// <param name="szPath"></param>
        public void SaveUpdateddictionary(string szPath)
        {
            try
            {
                // Cleared before each walk, so that a second save does not write the words twice.
                szWordFrequencyList = string.Empty;
                Traverse(rootNode, "");
                // Trim drops the newline after the last line, and the file is then written in the
                // same "word count" line format that InsertData reads.
                File.WriteAllText(szPath, szWordFrequencyList.Trim());
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void updateWordsFrequecncy(TrieNode trieNode, string szPrefix)
        {
            if (trieNode.EndOfWord)
                szWordFrequencyList += szPrefix + " " + trieNode.frequency + "\n";
            if (trieNode.trieNodeList != null)
            {
                foreach (KeyValuePair<char, TrieNode> node in trieNode.trieNodeList)
                {
                    szPrefix = szPrefix + node.Key;
                    updateWordsFrequecncy(node.Value, szPrefix);
                    szPrefix = szPrefix.Remove(szPrefix.Length - 1);
                }
            }
        }

        public void Traverse1(TrieNode trieNode, string szPrefix, bool parallel = true)
        {
            // Parallel workers share the list, so each line is added under a lock.
            if (trieNode.EndOfWord)
                lock (this)
                    szWordFrequencyList += szPrefix + " " + trieNode.frequency + "\n";
            if (parallel && trieNode.trieNodeList != null)
            {
                // Each worker passes on its own prefix, leaving the shared one unchanged.
                Parallel.ForEach(trieNode.trieNodeList, node =>
                        {
                            Traverse1(node.Value, szPrefix + node.Key, false);
                        });
            }
            else
            {
                if (trieNode.trieNodeList != null)
                {
                    foreach (KeyValuePair<char, TrieNode> node in trieNode.trieNodeList)
                    {
                        szPrefix = szPrefix + node.Key;
                        Traverse1(node.Value, szPrefix, false);
                        if (szPrefix.Length > 0)
                            szPrefix = szPrefix.Remove(szPrefix.Length - 1);
                    }
                }
            }

        }
        public void Traverse(TrieNode trieNode, string szPrefix, bool parallel = true)
        {
            // Each word becomes one line as "word count"; the parallel flag is passed on but not
            // used in this method.
            if (trieNode.EndOfWord)
                szWordFrequencyList += szPrefix + " " + trieNode.frequency + "\n";
            if (trieNode.trieNodeList != null)
            {
                foreach (KeyValuePair<char, TrieNode> node in trieNode.trieNodeList)
                {
                    // Appends the child's character for the call and removes it afterwards, so
                    // sibling branches start again from the same prefix.
                    szPrefix = szPrefix + node.Key;
                    Traverse(node.Value, szPrefix, false);
                    if (szPrefix.Length > 0)
                        szPrefix = szPrefix.Remove(szPrefix.Length - 1);
                }
            }
        }
    }

    class TrieNode
    {
        public bool EndOfWord;
        public Dictionary<char, TrieNode> trieNodeList;
        public Dictionary<string, int> frequentWords;
        public int frequency;
    }
}
