using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using Fenvoria.Models;

namespace Fenvoria.Model
{
    /// <summary>
    /// Inserts and updates rows of one entity type in a context of its own.
    /// </summary>
    public class EFRepositry<T> where T : class
    {
        private readonly FenvoriaEntities context = new FenvoriaEntities();

        public T GetById(object id)
        {
            return context.Set<T>().Find(id);
        }

        public void Insert(T entity)
        {
            context.Set<T>().Add(entity);
        }

        /// <summary>
        /// Copies the values of the entity (which may come from another context or a form) onto
        /// the row with its key.
        /// </summary>
        public void Update(T entity)
        {
            var key = ((System.Data.Entity.Infrastructure.IObjectContextAdapter)context).ObjectContext
                .CreateObjectSet<T>().EntitySet.ElementType.KeyMembers.Select(k => typeof(T).GetProperty(k.Name).GetValue(entity)).ToArray();
            T row = context.Set<T>().Find(key);
            if (row != null && !ReferenceEquals(row, entity))
                context.Entry(row).CurrentValues.SetValues(entity);
        }

        /// <summary>
        /// Saves the changes; answers the validation errors, empty when there are none.
        /// </summary>
        public List<string> SaveChanges()
        {
            try
            {
                context.SaveChanges();
                return new List<string>();
            }
            catch (DbEntityValidationException ex)
            {
                return ex.EntityValidationErrors.SelectMany(e => e.ValidationErrors).Select(e => e.PropertyName + ": " + e.ErrorMessage).ToList();
            }
        }
    }
}
