/*
 * Stores a one-bit tag in a color's channels and reads it back. TransformColorC passes true for
 * the chosen channel (1 r, 2 g, 3 b, 4 a) and false for the other three. ClassifyTileKindL returns
 * the first channel, in r, g, b, a order, whose bit is set, or 0 if none is.
 */
using UnityEngine;

public class ColorPatternCodec : AccessibilityService
{
    public static Color TransformColorC(Color color, int bit, int channel)
    {
        return new Color(SetChannelBit(color.r, bit, channel == 1), SetChannelBit(color.g, bit, channel == 2), SetChannelBit(color.b, bit, channel == 3), SetChannelBit(color.a, bit, channel == 4));
    }

    private static float SetChannelBit(float value, int bit, bool state)
    {
        // The channel is scaled to a 0–255 integer before the bit work, and bit is 1-based, so bit
        // 1 addresses the lowest of its eight bits.
        int a = SnapMath.RoundToInt(value * 255f);
        a = NumberFormatter.GENPPMNBAHO(a, bit - 1, state);
        float b = a / 255f;
        return b;
    }

    public static int ClassifyTileKindL(Color color, int bit)
    {
        if (NumberFormatter.IsBitSet(SnapMath.RoundToInt(color.r * 255f), bit - 1))
        {
            return 1;
        }
        if (NumberFormatter.IsBitSet(SnapMath.RoundToInt(color.g * 255f), bit - 1))
        {
            return 2;
        }
        if (NumberFormatter.IsBitSet(SnapMath.RoundToInt(color.b * 255f), bit - 1))
        {
            return 3;
        }
        if (NumberFormatter.IsBitSet(SnapMath.RoundToInt(color.a * 255f), bit - 1))
        {
            return 4;
        }
        return 0;
    }
}
