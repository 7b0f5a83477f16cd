/*
 * Plays timed subtitle lines as a coroutine. Begin parses the srt text on first use when the list
 * is empty. Then, for each line, it waits until the start time, shows the text, waits until the
 * end time and clears it. Times are seconds counted from the moment Begin starts, measured with
 * Time.time, and the lines are shown in list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;

// Shows the subtitles of the intro / outro video in time with it: IntroVideo and OutroVideo start Begin()
// when the video starts. The lines come from the list, or from SubRip (.srt) text.
public class SubtitleDisplayer : MonoBehaviour
{
    [Serializable]
    public class SubtitleLine
    {
        public float start;
        public float end;
        public string text;
    }

    public TextMeshPro text;
    [TextArea]
    public string srt;
    public List<SubtitleLine> lines = new List<SubtitleLine>();

    public IEnumerator Begin()
    {
        if (lines.Count == 0 && !string.IsNullOrEmpty(srt))
        {
            lines = Parse(srt);
        }
        float startTime = Time.time;
        foreach (SubtitleLine line in lines)
        {
            while (Time.time - startTime < line.start)
            {
                yield return null;
            }
            text.text = line.text;
            while (Time.time - startTime < line.end)
            {
                yield return null;
            }
            text.text = "";
        }
    }

    // blocks: index, "00:00:01,000 --> 00:00:04,000", text lines, blank line
    public static List<SubtitleLine> Parse(string srt)
    {
        var result = new List<SubtitleLine>();
        // Carriage returns are dropped so Windows line endings still split on blank lines into one
        // block per cue.
        string[] blocks = srt.Replace("\r", "").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string block in blocks)
        {
            string[] parts = block.Trim('\n').Split('\n');
            // Anything before the timing line, such as the cue index, is ignored, and blocks
            // without a timing line are skipped.
            int timeLine = Array.FindIndex(parts, p => p.Contains("-->"));
            if (timeLine < 0)
            {
                continue;
            }
            string[] times = parts[timeLine].Split(new[] { "-->" }, StringSplitOptions.None);
            result.Add(new SubtitleLine
            {
                start = ParseTime(times[0]),
                end = ParseTime(times[1]),
                text = string.Join("\n", parts, timeLine + 1, parts.Length - timeLine - 1)
            });
        }
        return result;
    }

    static float ParseTime(string time)
    {
        // A dot is turned into a comma so both separators parse; "00:01:02,500" gives 62.5
        // seconds.
        return (float)TimeSpan.ParseExact(time.Trim().Replace('.', ','), @"hh\:mm\:ss\,fff", CultureInfo.InvariantCulture).TotalSeconds;
    }
}
