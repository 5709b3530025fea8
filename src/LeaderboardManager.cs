/*
 * Keeps the leaderboard as a list of scores sorted highest first. The list is loaded from a
 * comma-separated file in the streaming assets folder at Start, and the whole file is rewritten
 * after every added score. Each line holds "score,character,name": the string constructor of
 * PlayerScore parses it and ToString writes it back in the same order. Awake publishes the
 * instance through Self, so other code can reach it by the time Start loads the scores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
    public class PlayerScore : IComparable<PlayerScore>
    {
        public int score;
        public string character;
        public string name;

        public PlayerScore(string name, string character, int score)
        {
            this.name = name;
            this.character = character;
            this.score = score;
        }

        public PlayerScore(string line)
        {
            // Fields are taken by position: 0 is the score, 1 the character, 2 the name. A line
            // with fewer than three fields throws, and fields after the third are ignored.
            this.score = int.Parse(line.Split(new char[]
            {
            ','
            })[0]);
            this.character = line.Split(new char[]
            {
            ','
            })[1];
            this.name = line.Split(new char[]
            {
            ','
            })[2];
        }

        public override string ToString()
        {
            return this.score.ToString() + "," + this.character + "," + this.name;
        }

        /// <summary>
        /// Ascending by score only; ties compare as equal. Callers get descending order by
        /// following Sort with Reverse, e.g. 5, 9, 7 sorts to 5, 7, 9 and reverses to 9, 7, 5.
        /// </summary>
        public int CompareTo(PlayerScore obj)
        {
            return this.score.CompareTo(obj.score);
        }
    }

    private static LeaderboardManager _self;

    public string file = "leaderboard.csv";

    public List<PlayerScore> scores = new List<PlayerScore>();

    public static LeaderboardManager Self
    {
        get
        {
            return _self;
        }
    }

    private void Awake()
    {
        _self = this;
    }

    private void Start()
    {
        this.loadFromFile();
    }

    private void loadFromFile()
    {

        if (File.Exists(Application.streamingAssetsPath + "/" + file))
        {
            string text = EvilFileSystem.Self.ReadAllText(Application.streamingAssetsPath + "/" + file, false);
            // Lines are split on both '\r' and '\n', so LF and CRLF endings read the same.
            // Blank lines, including the one after the final newline, are skipped below.
            string[] array = text.Split(new char[]
            {
            '\r', '\n'
            });
            foreach (string line in array)
            {
                if (line != string.Empty)
                {
                    // The file holds no header, so every non-blank line must parse as a score.
                    this.scores.Add(new PlayerScore(line));
                }
            }
            this.scores.Sort();
            this.scores.Reverse();
        }
    }

    public void addScore(string name, string character, int score)
    {
        this.scores.Add(new PlayerScore(name, character, score));
        // The new entry goes in anywhere, so the whole list is re-sorted and reversed to keep the
        // highest score first before saving.
        this.scores.Sort();
        this.scores.Reverse();
        this.save();
    }

    private void save()
    {
        // This StreamWriter constructor overwrites any existing file, so the saved file always
        // mirrors the in-memory list exactly.
        StreamWriter streamWriter = new StreamWriter(Application.streamingAssetsPath + "/" + this.file);
        foreach (PlayerScore playerScore in this.scores)
        {
            streamWriter.WriteLine(playerScore.ToString());
        }
        streamWriter.Close();
    }
}
