/*
 * A single process-wide instance, reached through Lang, maps text keys to display strings loaded
 * from a line-based language file. Load replaces the dictionary and parses lines of the form [key]
 * = "value". It raises Error for each malformed line and Initialize once the whole file has been
 * read. Lookups return "[missing]" or a caller default. In edit mode, when no load is in progress,
 * looking up an unknown key adds it, so Save can write a sorted file containing every key the
 * program asked for. Changes made through the setter, Add or Remove stay in memory until Save.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FlexTime.Client
{
    public sealed class LS
    {

        public static LS Lang
        {
            get { return ls; }

        }

        /// <summary>
        /// The private constructor runs once for this static readonly field, so Lang always returns
        /// the same instance.
        /// </summary>
        private static readonly LS ls = new LS();

        /// <summary>
        /// Raised after a file has been read through, so listeners can reapply texts. Error
        /// receives a message for each bad line or failed load.
        /// </summary>
        public event LanguageInitEventHandler Initialize;
        public event LanguageErrorEventHandler Error;

        private Dictionary<string, string> dict;
        /// <summary>
        /// True while Load refills the dictionary, so lookups made meanwhile, for example from an
        /// Error handler, cannot insert keys.
        /// </summary>
        private bool loading;
        private bool editMode;
        /// <summary>
        /// Stays empty until Load. Save() with no argument writes back to this path.
        /// </summary>
        private string languageFile = "";

        private LS()
        {
            this.dict = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets or sets the text value for key
        /// </summary>
        /// <param name="key">Key of the text to get or set</param>
        /// <returns></returns>
        public string this[string key]
        {
            get
            {
                string str;
                // TryGetValue leaves str null for an absent key, and an empty stored value is
                // treated the same way below.
                this.dict.TryGetValue(key, out str);
                if (str == null || str.Equals(""))
                {
                    // In edit mode an absent key is stored as "[missing]" so it shows up in the
                    // saved file. A key that is present but has an empty value is left unchanged.
                    if (this.editMode && !this.loading && !this.dict.ContainsKey(key))
                    {
                        this.dict.Add(key, "[missing]");
                    }
                    return "[missing]";
                }
                return str;
            }
            set
            {
                // Outside edit mode the assignment is silently ignored. In edit mode it adds the
                // key or overwrites its value.
                if (this.editMode)
                {
                    this.dict[key] = value;
                }
            }
        }

        /// <summary>
        /// Gets the text value for key or create a new entry, with text value missing, if key does not exist.
        /// </summary>
        /// <param name="key">Key of the text to get</param>
        /// <param name="missing">The default text if the key does not exist</param>
        /// <returns></returns>
        public string this[string key, string missing]
        {
            get
            {
                string str = "";
                // Unlike the single-key indexer, a present key with an empty value is returned as
                // an empty string, not as the default.
                if (this.dict.ContainsKey(key))
                {
                    str = this.dict[key];
                }
                else
                {
                    // Storing the caller's default means a later Save writes that text as the
                    // key's initial translation.
                    if (this.editMode && !this.loading)
                    {
                        this.dict.Add(key, missing);
                    }
                    str = missing;
                }
                return str;
            }

        }

        public bool EditMode { get { return this.editMode; } }

        public string LanguageFile { get { return this.languageFile; } }

        /// <summary>
        /// Load Language file
        /// </summary>
        /// <param name="languageFile">The file name of the language to load</param>
        /// <param name="edit">If true key's can be added by using the this[key, missing] property</param>
        /// <returns></returns>
        public bool Load(string languageFile, bool edit)
        {
            // Edit mode and the file path are taken even when the file does not exist.
            this.loading = true;
            bool retVal = false;
            this.editMode = edit;
            this.languageFile = languageFile;
            // Cleared before the existence check, so a missing file leaves an empty dictionary and
            // Load returns false. Every lookup then falls back to its default or "[missing]".
            this.dict.Clear();

            if (File.Exists(languageFile))
            {
                int linenumber = 0;
                string key = "";
                TextReader reader = null;
                try
                {
                    reader = new StreamReader(languageFile);
                    string line = reader.ReadLine();
                    while (line != null)
                    {
                        linenumber++;
                        // Example: [Title] = "Main" splits into "[Title]" and "\"Main\"". A blank
                        // line gives zero parts, and a value containing '=' gives more than two;
                        // both are reported through Error.
                        string[] parts = line.Split(new string[] { " = ", " =", "= ", "=" }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length == 2)
                        {
                            // Every bracket in the key is removed, not only the outer pair.
                            key = parts[0].Replace("[", "").Replace("]", "");
                            // Every double quote in the value is removed, including any inside the
                            // text.
                            string val = parts[1].Replace("\"", "").Replace("\"", "");
                            // A duplicate key makes Dictionary.Add throw. The catch below then
                            // reports it and ends the load with false, keeping the entries read so
                            // far.
                            this.dict.Add(key, val);
                        }
                        else
                        {
                            if (this.Error != null)
                            {
                                // The key in this message is the last one parsed successfully, not
                                // the text of the bad line.
                                this.Error("Error in Language file at line: " + linenumber.ToString() + ", key: " + key + ".");
                            }
                        }
                        line = reader.ReadLine();
                    }
                    reader.Close();
                    reader = null;
                    retVal = true;
                    // retVal is already true here. If an Initialize handler throws, the catch
                    // reports a load failure but Load still returns true.
                    this.InitializeLanguage();

                }
                catch (Exception ex)
                {
                    if (this.Error != null)
                    {
                        this.Error("Failed to load language at line: " + linenumber.ToString() + ", key: " + key + ". Reason: " + ex.Message);
                    }
                }
                finally
                {
                    // Only reached with a non-null reader when an exception left the loop early.
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
            this.loading = false;
            return retVal;
        }

        /// <summary>
        /// Get text for a given key, if key does not exist a default text is return and added to Language Editing memory.
        /// If text has been changed the changes are not saved until Save command is called.
        /// </summary>
        /// <param name="key">Key of the text</param>
        /// <param name="missing">Default Text</param>
        /// <returns>The value of the found key</returns>
        public string GetText(string key, string missing)
        {
            // Same behavior as the two-key indexer, including adding the default in edit mode.
            return this[key, missing];
        }

        /// <summary>
        /// Add a new key and its text value to the Language Editing memory.
        /// If text has been changed the changes are not saved until Save command is called.
        /// </summary>
        /// <param name="key">The new key to add</param>
        /// <param name="text">The text for key</param>
        public void Add(string key, string text)
        {
            // Never overwrites an existing key, and does nothing outside edit mode or during a
            // load.
            if (this.editMode && !this.loading && !this.dict.ContainsKey(key))
            {
                this.dict.Add(key, text);
            }

        }

        /// <summary>
        /// Remove a key and its value from the Language Editing memory.
        /// If text has been changed the changes are not saved until Save command is called.
        /// </summary>
        /// <param name="key"></param>
        public void Remove(string key)
        {
            if (this.editMode)
            {
                this.dict.Remove(key);
            }
        }

        /// <summary>
        /// Save language file in Editing mode.
        /// </summary>
        public void Save()
        {
            // Writes to the path given to the last Load call.
            this.Save(this.languageFile);
        }

        /// <summary>
        /// Save the Language file with a new name in Editing mode.
        /// </summary>
        /// <param name="languageFile">Name of the new language file</param>
        public void Save(string languageFile)
        {
            // Outside edit mode nothing is written and no error is raised.
            if (this.editMode)
            {
                try
                {
                    // StreamWriter replaces any existing file at this path.
                    TextWriter writer = new StreamWriter(languageFile);

                    List<KeyValuePair<string, string>> tmpList = new List<KeyValuePair<string, string>>();
                    tmpList.AddRange(this.dict);
                    // The entries are copied and sorted with the default string comparer, which is
                    // culture-sensitive, so the file order can differ between cultures.
                    tmpList.Sort((kvp1, kvp2) => Comparer<string>.Default.Compare(kvp1.Key, kvp2.Key));

                    foreach (KeyValuePair<string, string> kvp in tmpList)
                    {
                        // Writes the same format Load parses. Quotes inside a value will be
                        // stripped on the next Load.
                        writer.WriteLine("[" + kvp.Key + "] = \"" + kvp.Value + "\"");
                    }

                    writer.Close();
                    writer = null;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Failed to save Language. Reason: " + ex.Message);
                    // The failure is logged to the console and then rethrown, so callers of Save
                    // must handle it.
                    throw;
                }
            }
        }


        #region Functions -------------------------------------------------

        /// <summary>
        /// Public, so callers can raise Initialize to reapply texts without reloading the file.
        /// </summary>
        public void InitializeLanguage()
        {
            if (this.Initialize != null)
            {
                this.Initialize();
            }
        }

        #endregion

    }
}
