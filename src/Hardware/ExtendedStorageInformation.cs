/*
 * Holds details of one logical drive. The setters are internal, so only this assembly fills them,
 * and each constructor argument defaults to unknown access or an empty string.
 */
using System;

namespace Utilities.Hardware
{
    public class ExtendedStorageInformation
    {
        public AccessType Access { get; internal set; }
        public String Model { get; internal set; }
        public String Interface { get; internal set; }
        public String Identifier { get; internal set; }
        public String FileSystem { get; internal set; }

        public ExtendedStorageInformation(AccessType access = AccessType.UNKNOWN, String model = "", String @interface = "", String identifier = "", String fileSystem = "")
        {
            Access = access;
            Model = model;
            Interface = @interface;
            Identifier = identifier;
            FileSystem = fileSystem;
        }
    }
}
