// 源文件引用、但其中的类型尚未用到的命名空间
namespace MiroVel.Data.Components { }
namespace MiroVel.Framework { }
namespace MiroVel.Web.UI { }
namespace SpaceBuilder.Blogs.Configuration { }
namespace SpaceBuilder.Clubs.Configuration { }
namespace SpaceBuilder.Common { }
namespace SpaceBuilder.Communications.Components { }
namespace SpaceBuilder.Files.Configuration { }
namespace SpaceBuilder.Forums.Providers { }
namespace SpaceBuilder.Friends.Components { }
namespace SpaceBuilder.Galleries.Components { }
namespace SpaceBuilder.Galleries.Configuration { }
namespace SpaceBuilder.Posts.Controls { }
namespace SpaceBuilder.Users { }
namespace SpaceBuilder.Users.Components { }
