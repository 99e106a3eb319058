/*
 * Holds two strings, forced_update and updated_version, with no parsing or checks.
 */
namespace DraroRen.Model
{
    class AndroidVersionModel
    {
        public string forced_update { get; set; }
        public string updated_version { get; set; }
    }
}
