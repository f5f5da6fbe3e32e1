/*
 * Defines the site's own exception, which carries a type code, and the list of those codes.
 * SBApplication shows its message on the error page with status 400.
 */
using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点异常：用户看到的是错误页上的消息
    /// </summary>
    public class SBException : Exception
    {
        public SBException(SBExceptionType exceptionType)
            : this(exceptionType, exceptionType.ToString())
        {
        }

        public SBException(SBExceptionType exceptionType, string message)
            : base(message)
        {
            ExceptionType = exceptionType;
        }

        public SBExceptionType ExceptionType { get; private set; }
    }

    public enum SBExceptionType
    {
        UnknowError = 0,
        NeedLogin = 1,
        NoParameter = 2,
        NullPost = 3,
        SystemError = 4,
        SBDataNotFind = 5,
        SBClubNotFound = 6,
        AccessDenied = 7
    }
}
