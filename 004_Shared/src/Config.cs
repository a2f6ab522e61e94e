/*
 * Groups fixed platform, server and client flags; as written, Android_Device and Release are true
 * and iOS_Device is false.
 */
using System.Diagnostics;

public static class Config
{
    #region Platform
    public static class Platform
    {
        public static readonly bool Editor = false;
        public static readonly bool Android = true;
        /// <summary>
        /// Static readonly initializers run in text order, so Editor and Android must stay declared
        /// above this line or it would read default false values.
        /// </summary>
        public static readonly bool Android_Device = Android && !Editor;

        public static readonly bool iOS = false;
        public static readonly bool iOS_Device = iOS && !Editor;
    }
    #endregion

    #region Server
    public static class Server
    {
        public static readonly bool Development = false;
        public static readonly bool Production = false;
    }
    #endregion

    #region Client
    public static class Client
    {
        public static readonly bool Debug = false;
        public static readonly bool Release = !Debug;
    }
    #endregion
}
