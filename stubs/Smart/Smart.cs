// Stand-in for the Smart namespace that two scripts name with `using`; nothing in it is used.
// A namespace exists in a referenced assembly only through a type, hence the one internal marker.
namespace Smart { internal static class NamespaceMarker { } }
