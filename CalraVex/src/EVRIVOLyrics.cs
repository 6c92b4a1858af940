/*
 * Declares an empty lyrics type that holds no state and has only a parameterless constructor.
 */
namespace CalraVex
{
    public class EVRIVOLyrics
    {
        public EVRIVOLyrics()
        {
        }
    }
}
