/*
 * Darkens sprites toward black by pct, either this object's own sprite or every child sprite, when
 * Apply is run from the context menu, including in edit mode. The original colors are cached the
 * first time Apply sees each sprite. Later calls with a different pct therefore darken from the
 * original instead of compounding on the last result.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RecolorToBlack : MonoBehaviour {
    [Range(0, 1)]
    public float pct;
    public bool affectAllChildren = true;
    private Color _defaultColor = Color.clear;
    private Color[] _defaultColors;
    private tk2dBaseSprite[] sprites;

	[ContextMenu("Apply Darkening")]
	public void Apply () 
    {
        if (affectAllChildren)
        {
            if (sprites == null)
            {
                sprites = GetComponentsInChildren<tk2dBaseSprite>();
                // The child list and color cache are captured once, so children added later are
                // not darkened.
                _defaultColors = new Color[sprites.Length];
            }
            if (sprites != null)
            {
                for (int i = 0; i < sprites.Length; i++)
                {
                    // Color.clear marks an entry as not yet cached, so a sprite whose own color is
                    // transparent black is read again on every call.
                    if (_defaultColors[i] == Color.clear)
                    {
                        _defaultColors[i] = sprites[i].color;
                    }
                    sprites[i].color = newColor(_defaultColors[i]);
                }
            }
        }
        else
        {
            tk2dBaseSprite spr = GetComponent<tk2dBaseSprite>();
            if (spr != null)
            {
                if (_defaultColor == Color.clear)
                {
                    _defaultColor = spr.color;
                }

                spr.color = newColor(_defaultColor);
            }
        }
	}

    private Color newColor(Color oldColor)
    {
        // Lerp also blends alpha toward black's alpha of 1. At pct 0.25, white becomes (0.75,
        // 0.75, 0.75, 1).
        return Color.Lerp(oldColor, Color.black, pct);
    }
}
