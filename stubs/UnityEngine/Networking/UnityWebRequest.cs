// Stand-in for Unity's UnityEngine.Networking namespace: the scripts import it but call none of its
// types (their HTTP goes through WWW and HttpClient), so it holds only the request type's name.
namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
