// 俱乐部论坛的源文件引用、但其中的类型尚未用到的命名空间（与 Namespaces.cs 重复声明无妨）
namespace MiroVel.Framework { }
namespace SpaceBuilder.Forums.Providers { }
namespace SpaceBuilder.Posts.Controls { }
