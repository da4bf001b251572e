/*
 * Adds extension helpers: SetText updates a tk2d text mesh and grows maxChars to fit, and two
 * string helpers pass the value to StringEncoder.
 */
using UnityEngine;

public static class TextMeshExtension {
    public static void SetText(this tk2dTextMesh mesh, string text) {
        if (mesh == null) {
            return;
        }

        if (text.Length > mesh.maxChars) {
            mesh.maxChars = text.Length;
        }

        mesh.text = text;
        mesh.Commit();
    }

    public static string Descryption(this string str) {
        return StringEncoder.GetStringDescryption(str);
    }

    public static string Encryption(this string str)
    {
        return StringEncoder.SetStringEncryption(str);
    }
}
