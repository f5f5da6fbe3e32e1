// 源文件引用、但其中的类型尚未用到的命名空间
namespace MiroVel.Web.UI { }
