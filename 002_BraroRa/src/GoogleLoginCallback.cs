// The game's GoogleLoginCallback, missing from the source and written from its caller (GoogleService.Login):
// told whether the Google sign-in succeeded.
public delegate void GoogleLoginCallback(bool success);
