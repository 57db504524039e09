/*
 * Saves each type T as one MessagePack file named after the type's short name, T.Name plus ".dat",
 * under persistentDataPath. Because load throws when the file is missing, call hasFile first. Two
 * types with the same short name share a single file.
 */
using System.IO;
using MessagePack;
using MessagePack.Resolvers;
using UnityEngine;

/// <summary>
/// MessagePack でのセーブ。型ごとに一つのファイルを persistentDataPath に置く
/// </summary>
public static class saveMsgPack
{
    // 属性のない [Serializable] のクラスをそのまま書く
    private static readonly MessagePackSerializerOptions options = ContractlessStandardResolver.Options;

    static string filePath<T>()
    {
        return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".dat");
    }

    public static void save<T>(T obj)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(filePath<T>(), MessagePackSerializer.Serialize(obj, options));
    }

    public static T load<T>()
    {
        return MessagePackSerializer.Deserialize<T>(File.ReadAllBytes(filePath<T>()), options);
    }

    public static bool hasFile<T>()
    {
        return File.Exists(filePath<T>());
    }

    public static void clearData<T>()
    {
        File.Delete(filePath<T>());
    }
}
