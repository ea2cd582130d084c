namespace Mage.Effects {
    /// <summary>The screen fading's settings.</summary>
    [System.Serializable]
    public class FadingParams { }

    /// <summary>The settings of a darkened screen behind a view.</summary>
    [System.Serializable]
    public class BackScreenParams { }
}

/// <summary>The settings of the effect a touch on an icon or button shows.</summary>
[System.Serializable]
public class TouchEffectParameters { }
