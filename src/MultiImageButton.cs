/*
 * A Button subclass that adds nothing and so acts as Button.
 */
using UnityEngine.UI;

public class MultiImageButton : Button
{
}
