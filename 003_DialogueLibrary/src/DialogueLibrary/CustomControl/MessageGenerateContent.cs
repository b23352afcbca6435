/*
 * Delegate for callbacks that take one double and return nothing.
 */
namespace DialogueLibrary.CustomControl
{
    delegate void delDoubleTypePer(double dbValue);
}
