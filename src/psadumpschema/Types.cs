/*
 * Small wrapper types whose single value goes out as element text through XmlText. CBoolean holds
 * a bool, CIpAddress holds an address text normalized through IPAddress, and AccessTypeEntity
 * admits only allow or deny. The generic embedded holders just carry a read-only value.
 */
using System;
using System.Net;
using System.Xml;
using System.Xml.Serialization;

namespace psadumpschema.Types
{
    public class CBoolean
    {
        public CBoolean()
        {
        }

        public CBoolean(bool value)
        {
            Value = value;
        }

        /// <summary>
        /// XmlConvert.ToBoolean accepts true, false, 1 or 0 and throws FormatException for other
        /// text.
        /// </summary>
        public CBoolean(string value) : this(XmlConvert.ToBoolean(value))
        {
        }

        [XmlText]
        public bool Value;
    }

    public class CIpAddress
    {
        public CIpAddress()
        {
        }

        public CIpAddress(string value)
        {
            // IPAddress.Parse throws FormatException on text it cannot read. ToString then gives
            // the address in canonical form.
            Value = IPAddress.Parse(value).ToString();
        }

        [XmlText]
        public string Value;
    }

    public class AccessTypeEntity
    {
        [XmlText]
        public string Value;

        /// <summary>
        /// "allow" or "deny"; any other text throws.
        /// </summary>
        public static AccessTypeEntity Parse(string value)
        {
            if (value != "allow" && value != "deny")
            {
                // The message text reaches the dump warnings, as one test checks.
                throw new FormatException(string.Format("Unknown access type '{0}'", value));
            }
            return new AccessTypeEntity { Value = value };
        }
    }

    public interface IEmbeddedElement<T>
    {
        T Value { get; }
    }

    public class EmbeddedValue<T> : IEmbeddedElement<T>
    {
        public EmbeddedValue(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
