/*
 * Small numeric helpers: a tolerance test for near-zero floats and an in-place recursive quicksort
 * over an inclusive range of a List<int>.
 */
using System.Collections.Generic;

public class Utils
{
    #region 小数判定是否是0
    public static bool IsZero(float val)
    {
        // The band of ±0.01 is inclusive, so 0.01 counts as zero and 0.011 does not.
        if (-0.01 <= val && val <= 0.01)
        {
            return true;
        }
        return false;
    }

    //第一趟排序:基准记录就是10，i从左向右扫描直到找到>10的数，则j从右向左扫描直到<10的数，交换这两个数 (25>10且3<10,所以交换这两个数):
    //[3,44,38,5,47,15,36,25,76,27,(10),68,97,88,12,23,4]
    //再从i继续向右扫描，j继续向左扫描，直到i和j相遇,则交换基准记录和相遇位置的数(这里相遇位置的数就是10),这样10左边的数都小于10,10右边的数都大于10
    public static void QuickSort(List<int> list, int low, int high)
    {
        // low and high are inclusive indices, so sorting a whole list uses 0 and Count - 1; a
        // range of one element or none returns at once.
        if (high <= low)
        {
            return;
        }
        int pivot = list[low];          //基准数据
        int left = low;                 //左扫描位置
        int right = high + 1;           //右扫描位置
        while (true)
        {
            while (left != high && list[++left] < pivot) ; //上升扫描,碰到更大数据时停止
            while (right != low && list[--right] > pivot) ; //下降扫描,碰到更小数据时停止
            // The index guards stop each scan at the ends of the range; elements equal to the
            // pivot stop both scans and are swapped.
            if (left >= right)
            {
                break;                    //碰到交点,退出
            }
            int tmp = list[left];
            list[left] = list[right];
            list[right] = tmp;           //交换
        }
        int value = list[low];
        // At this point right holds the last element not greater than the pivot, so the swap puts
        // the pivot in its final sorted place.
        list[low] = list[right];                    //基准值来到中间
        list[right] = value;
        QuickSort(list, low, right - 1);            //递归处理左边
        QuickSort(list, right + 1, high);               //递归处理右边
    }
    #endregion
}
