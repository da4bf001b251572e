// Example: encrypt a text with a key and decrypt it back.
// dotnet run --project 001_Lion/example -- KEY "TEXT"
using System;
using Lion;

if (args.Length < 2)
{
    Console.WriteLine("usage: LionExample KEY TEXT");
    return 1;
}
EncyptUtil.PasswordKey = args[0];
var util = new EncyptUtil();
string encrypted = util.EncryptString(args[1]);
Console.WriteLine("encrypted: " + encrypted);
Console.WriteLine("decrypted: " + util.DescryptString(encrypted));
return 0;
