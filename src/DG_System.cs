// The game's dungeon namespace (DG, as in CtrlDGManager), named by the EM task files' usings.
namespace DG_System { }
