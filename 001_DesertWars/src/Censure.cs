/*
 * Detects banned words in user text against a list loaded once from the "Other/censure" text
 * resource. Each list line is sorted by its asterisk or question-mark markers into exact words,
 * prefixes, suffixes or roots. IsMatches lowercases the input and splits it on punctuation.
 * ConvertWord then strips digits and collapses letter runs before the words are checked. Adjacent
 * words are also glued together in every grouping, up to 200 tries, so a word broken up by spaces
 * or symbols is still caught. The singleton loads lazily on first use of Instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Censure
{
    private static Censure _instance;

    /// <summary>
    /// Exact words to match whole. Only the keys are used; every value is null.
    /// </summary>
    private readonly Dictionary<string, string> _words = new Dictionary<string, string>();
    private readonly List<string> _prefixs = new List<string>();
    private readonly List<string> _suffixs = new List<string>();
    private readonly List<string> _roots = new List<string>();

    private Censure()
    {
        var words = Resources.Load<TextAsset>("Other/censure");
        var reader = new System.IO.StringReader(words.text.Trim());
        while (true)
        {
            var line = reader.ReadLine();
            if (line == null)
            {
                break;
            }

            line = line.Trim().Replace('ё', 'е');

            // "*root*" lines match anywhere inside a word, and "*suffix" lines match at its end.
            if (line.StartsWith("*"))
            {
                if (line.EndsWith("*"))
                {
                    _roots.Add(line.Substring(1, line.Length - 2));
                }
                else
                {
                    _suffixs.Add(line.Substring(1));
                }

                continue;
            }

            // Both "prefix*" and "prefix?" lines become prefixes matched at the start of a word.
            if (line.EndsWith("*"))
            {
                _prefixs.Add(line.Substring(0, line.Length - 1));
                continue;
            }
            
            if (line.EndsWith("?"))
            {
                _prefixs.Add(line.Substring(0, line.Length - 1));
                continue;
            }

            // Repeated list lines are skipped because Dictionary.Add throws on a duplicate key.
            if (_words.ContainsKey(line))
            {
                continue;
            }

            _words.Add(line, null);
        }
    }

    public static Censure Instance
    {
        get { return _instance ?? (_instance = new Censure()); }
    }

    /// <summary>
    /// Drops digits and keeps at most two of any run of the same letter, so "looool" becomes
    /// "lool". A letter split by digits still counts as one run: "a1a1a" becomes "aa".
    /// </summary>
    private static string ConvertWord(string word)
    {
        var letters = new StringBuilder();

        var lastLetter = ' ';
        var dublicateCount = 0;

        foreach (var letter in word)
        {
            if (char.IsDigit(letter))
            {
                continue;
            }

            if (letter != lastLetter)
            {
                lastLetter = letter;
                letters.Append(letter);

                dublicateCount = 0;
            }
            else
            {
                dublicateCount++;
                if (dublicateCount < 2)
                {
                    letters.Append(letter);
                }
            }
        }

        return letters.ToString();
    }

    /// <summary>
    /// Characters treated as word separators; they never reach ConvertWord.
    /// </summary>
    private static readonly char[] _splitters = {
        ' ', '\t', '\n', '\r', ',', '.', ';', '!', '?', '%', '$', '#', '@', '~', 
        '\'', '"', '^', '+', '_', '-', '=', '>', '<', '/', '\\', '*', '|',
        '(', ')', '<', '>', '[', ']', '`', '№',
    };

    public static bool IsMatches(string text)
    {
        var words = new List<string>((text ?? string.Empty).ToLower().Split(_splitters, StringSplitOptions.RemoveEmptyEntries));
        var subwords = new List<string>();

        // Walks backwards so that RemoveAt on an empty word does not shift entries that are still
        // unvisited.
        for (var i = words.Count - 1; i >= 0; i--)
        {
            var word = ConvertWord(words[i]);
            if (string.IsNullOrEmpty(word))
            {
                words.RemoveAt(i);
                continue;
            }

            words[i] = word;
        }

        subwords.AddRange(words);

        if (IsMatches(subwords))
        {
            return true;
        }

        subwords.Clear();

        if (words.Count > 0)
        {
            // Each flag marks a break between word i and word i+1. The loop counts through the
            // flags as a binary number, starting with all false, where every word is joined into
            // one. For ["ab","cd","ef"] the groupings tried are "abcdef", then "ab"+"cdef", then
            // "abcd"+"ef", then "ab"+"cd"+"ef". A single word gives an empty array and exactly one
            // pass.
            var spaces = new bool[words.Count - 1];
            var rand = 0;
            do
            {
                rand++;
                if (rand > 200)
                {
                    break;
                }

                var sb = new StringBuilder();
                sb.Append(words[0]);
                for (var i = 0; i < spaces.Length; i++)
                {
                    if (spaces[i])
                    {
                        var item2 = ConvertWord(sb.ToString());
                        // Pieces of two letters or fewer are not checked.
                        if (item2.Length > 2)
                        {
                            subwords.Add(item2);
                        }
                        sb = new StringBuilder();
                        sb.Append(words[i + 1]);
                    }
                    else
                    {
                        sb.Append(words[i + 1]);
                    }
                }
                var item = ConvertWord(sb.ToString());
                if (item.Length > 2)
                {
                    subwords.Add(item);
                }

                if (IsMatches(subwords))
                {
                    return true;
                }

                subwords.Clear();
            } while (!AddOne(ref spaces));
        }

        return IsMatches(subwords);
    }

    /// <summary>
    /// Returns false without checking once more than 50 words are given. Otherwise it tries exact
    /// lookups first, then roots, prefixes and suffixes on each word.
    /// </summary>
    private static bool IsMatches(List<string> words)
    {
        if (words.Count > 50)
        {
            return false;
        }

        foreach (var word in words)
        {
            if (Instance._words.ContainsKey(word))
            {
                return true;
            }
        }

        foreach (var word in words)
        {
            foreach (var root in Instance._roots)
            {
                if (word.Contains(root))
                {
                    return true;
                }
            }

            foreach (var prefix in Instance._prefixs)
            {
                if (word.StartsWith(prefix))
                {
                    return true;
                }
            }

            foreach (var suffix in Instance._suffixs)
            {
                if (word.EndsWith(suffix))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Adds one to the flag array, with index 0 as the lowest bit and carry moving upward. It
    /// returns true only when the carry runs past the last flag, which leaves every flag false and
    /// ends the enumeration.
    /// </summary>
    private static bool AddOne(ref bool[] spaces, int index = 0)
    {
        if (index >= spaces.Length)
        {
            return true;
        }
        if (spaces[index])
        {
            spaces[index] = false;
            return AddOne(ref spaces, index + 1);
        }
        spaces[index] = true;
        return false;
    }
}
