/*
 * Six popup anchor positions, three bottom then three top, numbered from zero.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public enum GameCirclePopupLocation
{
    BOTTOM_LEFT = 0,
    BOTTOM_CENTER,
    BOTTOM_RIGHT,
    TOP_LEFT,
    TOP_CENTER,
    TOP_RIGHT
}
