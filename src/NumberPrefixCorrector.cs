/*
 * Shortens integer text by truncating it to a whole count with a K, M or G suffix, so 12345
 * becomes "12K". fixValue does this on request, and on a UILabel the same rule rewrites the
 * label's text each time it changes. Each of additionalDigits widens every band tenfold before the
 * next suffix takes over.
 */
using UnityEngine;

public class NumberPrefixCorrector : MonoBehaviour
{
    /// <summary>
    /// The suffix at index i goes with the divisor at the same index in metricMagnitudeUp.
    /// </summary>
    static string[] metricSimbolsUp = new string[] { "", "K", "M", "G" };
    static long[] metricMagnitudeUp = new long[] { 1, 1000, 1000000, 1000000000, 1000000000000 };
    UILabel label;
    public int additionalDigits;

    /// <summary>
    /// Ten raised to additionalDigits, computed once in Awake before the handler is attached.
    /// </summary>
    int gap = 1;

    public static string fixValue(int valueToFix, int additionalDigits = 0)
    {
        int gap = 1;
        for (int f = 0; f < additionalDigits; f++)
            gap *= 10;

        string text = valueToFix.ToString();
        bool isNegative = false;
        long value;

        if (long.TryParse(text, out value))
        {
            if (value < 0)
            {
                value = -value;
                isNegative = true;
            }

            // An absolute value of 1 returns the original text, sign included; 0 matches neither
            // branch and is left unchanged.
            if (value == 1)
                return text;
            else if (value > 1)
            {
                for (int f = 1; f < metricMagnitudeUp.Length; f++)
                {
                    // The first band whose upper bound times gap exceeds the value is picked; with
                    // gap 10, 5000 stays "5000" and 12345 becomes "12K".
                    if (value < metricMagnitudeUp[f] * gap)
                    {
                        value /= metricMagnitudeUp[f - 1];
                        text = value.ToString() + metricSimbolsUp[f - 1];
                        break;
                    }
                }
            }

            if (isNegative)
            {
                text = "-" + text;
            }
        }

        return text;
    }


    // Use this for initialization
    void Awake()
    {
        label = gameObject.GetComponent<UILabel>();

        for (int f = 0; f < additionalDigits; f++)
            gap *= 10;

        // gap is set before subscribing, so every correction uses the final multiplier, and the
        // new text goes back through the ref parameter.
        label.onTextChanged += applyCorrection;
    }

    /// <summary>
    /// Uses the same banding as fixValue but with the instance gap; text that does not parse as a
    /// long passes through untouched.
    /// </summary>
    void applyCorrection(ref string text)
    {
        bool isNegative = false;
        long value;

        if (long.TryParse(text, out value))
        {
            if (value < 0)
            {
                value = -value;
                isNegative = true;
            }

            if (value == 1)
                return;
            else if (value > 1)
            {
                for (int f = 1; f < metricMagnitudeUp.Length; f++)
                {
                    if (value < metricMagnitudeUp[f] * gap)
                    {
                        value /= metricMagnitudeUp[f - 1];
                        text = value.ToString() + metricSimbolsUp[f - 1];
                        break;
                    }
                }
            }

            if (isNegative)
            {
                text = "-" + text;
            }
        }
    }
}
