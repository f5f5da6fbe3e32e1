// 列表页、用户论坛页与 RSS 源文件引用、但其中的类型尚未用到的命名空间
namespace SpaceBuilder.Posts.Controls { }
namespace SpaceBuilder.Forums.Providers { }
namespace SpaceBuilder.Clubs.Controls { }
namespace SpaceBuilder.Clubs.Configuration { }
namespace SpaceBuilder.Friends.Components { }
namespace SpaceBuilder.Common { }
namespace MiroVel.Data.Components { }
