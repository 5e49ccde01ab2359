/*
 * Holds a word list parsed from newline-separated text and hands out random words without repeats
 * until Reset rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class WordData{    
    public List<string> words = new List<string>();
    private string raw;
    public int len;
    public WordData() {
    }

    public void Reset() {
        words = new List<string> ();
        // Trim also drops a trailing carriage return; blank lines are skipped and words are
        // upper-cased. Needs ParseRaw to have set raw first.
        foreach(string s in raw.Split("\n"[0])) {
            string t = s.Trim();
            if(t == string.Empty) continue;
            words.Add (t.ToUpper());
        }
    }

    public void ParseRaw(string rawWords) {
        raw = rawWords;
        Reset ();
    }

    public string GetRandomWord() {
        // Any position of the list can be chosen. An empty list throws a divide-by-zero.
        int idx = Mathf.FloorToInt (Random.value * words.Count) % words.Count;
        string word = words [idx];
        words.RemoveAt (idx);
        return word;
    }
}
