/*
 * Names two external systems; Facebook is 0, so it is the default value.
 */
namespace BririTor
{
    public enum SystemType { Facebook, Firebase };
}
