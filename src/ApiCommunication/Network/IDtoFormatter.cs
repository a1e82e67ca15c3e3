/*
 * Serializes DTOs to bytes and deserializes strings into a given type.
 */
using System;

namespace ApiCommunication.Network
{
    public interface IDtoFormatter
    {
        object Deserialize(Type type, string strData);

        byte[] Serialize(object dto);
    }
}
