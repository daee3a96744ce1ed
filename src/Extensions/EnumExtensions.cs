using System;


namespace Extensions
{

    /// <summary>
    /// Provides extension methods for enum types
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Converts the type to byte
        /// </summary>
        /// <param name="thisEnum"></param>
        /// <returns></returns>
        public static byte ToByte(this Enum thisEnum) => Convert.ToByte(thisEnum);


        /// <summary>
        /// Converts the type to int
        /// </summary>
        /// <param name="thisEnum"></param>
        /// <returns></returns>
        public static int ToInt(this Enum thisEnum) => Convert.ToInt32(thisEnum);

    } //EnumExtensions
} //Namespace
