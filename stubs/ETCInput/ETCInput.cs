// Replacement for the touch joystick and buttons library (ETCInput): the start presses the buttons
// and holds the axes that a player's touches would.
using System.Collections.Generic;

public static class ETCInput {
    private static readonly HashSet<string> down = new HashSet<string>();
    private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    /// <summary>True only in the frame in which the button was pressed.</summary>
    public static bool GetButtonDown(string name) {
        return down.Contains(name);
    }

    public static bool GetAxisPressedLeft(string axis) {
        return Axis(axis) < 0;
    }

    public static bool GetAxisPressedRight(string axis) {
        return Axis(axis) > 0;
    }

    public static bool GetAxisPressedUp(string axis) {
        return Axis(axis) > 0;
    }

    public static bool GetAxisPressedDown(string axis) {
        return Axis(axis) < 0;
    }

    /// <summary>For the start: the buttons pressed in the coming frame; the others are up.</summary>
    public static void SetButtonsDown(params string[] names) {
        down.Clear();
        down.UnionWith(names);
    }

    /// <summary>For the start: -1, 0 or 1 on "Horizontal" or "Vertical".</summary>
    public static void SetAxis(string axis, float value) {
        axes[axis] = value;
    }

    private static float Axis(string axis) {
        float value;
        return axes.TryGetValue(axis, out value) ? value : 0;
    }
}
