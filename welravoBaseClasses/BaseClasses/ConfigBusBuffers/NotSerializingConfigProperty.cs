/*
 * Marks a property that OptionsGroup's Load and Save skip.
 */
using System;

namespace welravo.BaseClasses.ConfigBusBuffers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NotSerializingConfigProperty : Attribute
    {

    }
}
