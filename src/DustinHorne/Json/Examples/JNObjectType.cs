/*
 * Tells a base-class object from a subclass object in the JSON examples.
 */
namespace DustinHorne.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass = 0,
        SubClass = 1
    }
}
