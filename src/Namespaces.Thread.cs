// 主题页与版主菜单的源文件引用、但其中的类型尚未用到的命名空间（与其他文件重复声明无妨）
namespace SpaceBuilder.Common { }
namespace SpaceBuilder.Blogs.Components { }
namespace SpaceBuilder.Blogs.Configuration { }
namespace SpaceBuilder.Friends.Components { }
namespace SpaceBuilder.Galleries.Components { }
namespace SpaceBuilder.Galleries.Configuration { }
namespace SpaceBuilder.Files.Configuration { }
namespace SpaceBuilder.Communications.Components { }
namespace SpaceBuilder.Users { }
namespace SpaceBuilder.Users.Components { }
