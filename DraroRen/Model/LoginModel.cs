/*
 * Holds login input and session state; the strings start empty and UserType starts null.
 */
namespace DraroRen.Model
{
    public class LoginModel
    {
        public string UserName = "";
        public string Password = "";
        public bool ShouldRemember = false;
        public string Cookies = "";
        public UserType UserType = null;
    }
}
