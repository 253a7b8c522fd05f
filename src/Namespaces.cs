// Namespaces that files under Operation/ and Function/ import; they hold no types.
namespace Jellyfish.Property { }
namespace Jellyfish.Option { }
