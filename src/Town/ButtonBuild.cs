/*
 * Marker subclass of SGButton that HomePart looks up by type.
 */
using TorsaRen.UI;

namespace Town
{
    public class ButtonBuild : SGButton
    {
    }
}
