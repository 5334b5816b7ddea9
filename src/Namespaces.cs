// Namespaces the files import and take nothing from; an empty declaration is enough for `using`.
// UIEngine and bem need none: UIEngine.Extensions and bem.proto make them exist.
namespace Bem.Core.Utils { }
namespace BMLib.BemLib { }
namespace BaseDefine { }
