/*
 * Identity user type with no members beyond those inherited from IdentityUser.
 */
using Microsoft.AspNet.Identity.EntityFramework;

namespace News.Models
{
    public class ApplicationUser : IdentityUser
    {

    }
}
