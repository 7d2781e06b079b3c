using Microsoft.AspNet.Identity.EntityFramework;

namespace News.Models
{
    /// <summary>
    /// Entity Framework context holding the Identity tables for ApplicationUser accounts.
    /// </summary>
    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>
    {
        /// <summary>
        /// The parameterless base constructor uses the connection string named "DefaultConnection".
        /// </summary>
        public ApplicationDbContext() : base()
        {
        }
    }
}
