/*
 * Declares an empty enum, so it defines no named values.
 */
namespace MelviRia
{
    enum OutputFunction
    {
    }
}
