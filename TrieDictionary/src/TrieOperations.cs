using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
namespace TrieDictionary
{
    /// <summary>
    /// Wraps a single Trie that is created with the object, so all loading, lookups and saving act
    /// on the same word list.
    /// </summary>
    public class TrieOperations
    {
        Trie trie = new Trie();
        /// <summary>
        /// Insert the nodes into trie using the words and their frequencies from the file specified
        /// </summary>
        /// <param name="szFileName"></param>
        public void InsertData(string szFileName)  
        {
            if (File.Exists(szFileName))
            {
                string str = File.ReadAllText(szFileName);
                // Splits on both line-ending styles, so files with Windows or Unix line endings
                // load the same way; empty lines are skipped below.
                string[] szLines = str.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.None);
                foreach (var szLine in szLines)
                {
                    var szTemp = szLine.Split(' ');
                    string szKey = string.Empty;
                    int nFrequency;
                    if (szTemp.Length >= 2)
                    {
                        szKey = szTemp[0];
                        // Takes the first token as the word and the last as its count;
                        // Convert.ToInt32 throws when the count is not a whole number.
                        nFrequency = Convert.ToInt32(szTemp[szTemp.Length - 1]);
                    }
                    else
                    {
                        szKey = szTemp[0];
                        // A line with no space is loaded as a word with a count of 0.
                        nFrequency = 0;
                    }
                    if (szKey.Length == 0)
                        continue;
                    trie.InsertNode(szKey, nFrequency);
                }
            }
        }
        /// <summary>
        /// returns the list of suggestions for the given prefix
        /// </summary>
        /// <param name="szPrefix"></param>
        /// <returns></returns>
        public Dictionary<string, int> getAutoCompletionPredictionList(string szPrefix)  
        {
            // An empty prefix returns no suggestions rather than walking the whole trie.
            if (szPrefix == string.Empty)
                return new Dictionary<string, int>();
            Task<Dictionary<string, int>> task = new Task<Dictionary<string, int>>(() => trie.getPrefixList(szPrefix));
            task.Start();
            // Result blocks until the lookup finishes, so the caller waits just as if the lookup
            // had run directly.
            return task.Result;
        }
        /// <summary>
        /// Updates the word frequency per request
        /// </summary>
        /// <param name="str"></param>
        public void UpdateWordFrequency(string str) 
        {
            try
            {
                if (trie != null)
                    trie.UpdateWordfrequency(str);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// save the updated dictionary to the file
        /// </summary>
        /// <param name="szPath"></param>
        public void SaveUpdateddictionary(string szPath)  
        {
            if (trie != null)
                trie.SaveUpdateddictionary(szPath);
        }
    }
}
