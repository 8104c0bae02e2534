/*
 * Three synchronization operations: create, replace or delete; Create is the default value.
 */
namespace DevExpress.Xpf.Scheduling.OutlookExchange {
	public enum SynchronizeOperation {
		Create,
		Replace,
		Delete
	}
}
