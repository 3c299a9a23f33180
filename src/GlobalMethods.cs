/*
 * Declares shared enums: file types, rotation directions, and nine screen anchors plus Custom,
 * which UiAnimation maps to screen coordinates.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using UnityEngine.UI;

[Serializable]
public enum FileType {
    WAV, MP3, JPG, PNG, FBX, OBJ, BIN, TXT, MP4, WMV, AVI, HTML
}

public enum RotationDirection {
    Clockwise, CounterClockwise
}

public enum Pivot {
    BottomLeft, BottomMiddle, BottomRight,
    MiddleLeft, MiddleMiddle, MiddleRight,
    TopLeft, TopMiddle, TopRight,
    Custom
}
