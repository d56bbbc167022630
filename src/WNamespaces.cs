// Namespaces the game's files import. The framework types live in the global namespace, except
// the batch loaders in WXlsx.Logic (which also makes WXlsx exist).
namespace Common
{
}

namespace XUGL
{
}
