// Home of the game's extension method classes; PoweredDevice imports it.
namespace ExtensionMethods
{
}
