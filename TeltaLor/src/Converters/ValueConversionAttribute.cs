/*
 * Marks converter classes with their input and output types; the constructor arguments are not
 * stored, so the attribute only documents them.
 */
using System;

namespace TeltaLor.Converters
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ValueConversionAttribute : Attribute
    {
        public ValueConversionAttribute(Type input, Type output)
        {
        }

        public Type ParameterType { get; set; }
    }
}
